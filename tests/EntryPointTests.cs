/*
 * Runs the example host's Main in-process, with console output captured and one newline as input,
 * then checks the logged lines. With a terminal and company name, Main started must come before
 * the Start project warning and Main stopped after it. With no arguments, an error must be logged
 * and no start warning. Both runs must end with Plugin stopped.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class EntryPointTests
    {
        private static string[] Run(params string[] args)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader(Environment.NewLine));
            Example.Program.Main(args);
            return output.ToString().TrimEnd().Split(Environment.NewLine);
        }

        [Fact]
        public void StartAndStopLogInOrder()
        {
            var lines = Run("Till 1", "Demo Foods");
            var start = Array.FindIndex(lines, line => line.StartsWith("WARN Start project"));
            // If the warning is missing, start is -1, so the range is 0..-2 and the check fails.
            Assert.InRange(Array.IndexOf(lines, "INFO Main started"), 0, start - 1);
            Assert.True(Array.IndexOf(lines, "INFO Main stopped") > start);
            Assert.Equal("INFO Plugin stopped.", lines[^1]);
        }

        [Fact]
        public void StartupFailureIsLoggedAndStopStillWorks()
        {
            var lines = Run();
            Assert.Contains(lines, line => line.StartsWith("ERROR "));
            Assert.DoesNotContain(lines, line => line.Contains("Start project"));
            Assert.Equal("INFO Plugin stopped.", lines[^1]);
        }
    }
}
