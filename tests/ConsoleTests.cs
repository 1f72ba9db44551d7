/*
 * Runs Program.Main in-process with chosen arguments and captures what it prints. The theory
 * checks that each bad argument ends the run with its own negative exit code and message. The fact
 * checks that valid arguments stop at the licence refusal before any XML is written. Each instance
 * gets a fresh temporary folder, used as both input and output and deleted afterwards.
 */
using System;
using System.IO;
using SAF_T.XMLGenerator;
using Xunit;

namespace SAF_T.Tests
{
    /// <summary>
    /// Console.SetOut swaps output for the whole process, so these tests must not run beside others
    /// that print.
    /// </summary>
    [Collection("serial")]
    public class ConsoleTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "saft-console-" + Guid.NewGuid().ToString("N"));

        public ConsoleTests() => Directory.CreateDirectory(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        private (int code, string output) Run(params string[] args)
        {
            // The previous writer is restored in finally, so a Main that throws does not leave
            // later tests writing into this StringWriter.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                return (Program.Main(args), output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Theory]
        [InlineData(-1, "numar de 6 parametrii", 0, "true", ".xlsx", "d406", "true")]
        [InlineData(-2, "directorul de import", 1, "true", ".xlsx", "d406", "true")]
        [InlineData(-3, "se salveaza fisierele XML", 2, "true", ".xlsx", "d406", "true")]
        [InlineData(-4, "al treilea", 3, "da", ".xlsx", "d406", "true")]
        [InlineData(-5, "al patrulea", 3, "true", ".csv", "d406", "true")]
        [InlineData(-6, "al cincilea", 3, "true", ".xlsx", "d407", "true")]
        [InlineData(-9, "al saselea", 3, "true", ".xls", "d406t", "nu")]
        public void ArgumentChecks_EndWithTheirCodeAndMessage(int expectedCode, string message, int folders, string validate, string excelType, string declaration, string checkContent)
        {
            // folders: 0 = too few arguments, 1 = the input folder is missing, 2 = the output folder
            // is missing, 3 = both exist.
            var missing = Path.Combine(_folder, "missing");
            // With folders 0 only one argument is passed, which fails the count check before any
            // path is examined.
            var args = folders == 0
                ? new[] { _folder }
                : new[] { folders == 1 ? missing : _folder, folders == 2 ? missing : _folder, validate, excelType, declaration, checkContent };

            var (code, output) = Run(args);

            Assert.Equal(expectedCode, code);
            Assert.Contains(message, output);
        }

        [Fact]
        public void ValidArguments_StopAtTheLicenceRefusal_AndWriteNoXml()
        {
            var (code, output) = Run(_folder, _folder, "true", ".xlsx", "d406", "true");

            Assert.Equal(-7, code);
            Assert.Contains("Nu s-a putut conecta la server!", output);
            // The shared folder staying empty shows the run stopped before writing any file.
            Assert.Empty(Directory.GetFiles(_folder));
        }
    }
}
