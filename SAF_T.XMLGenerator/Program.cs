/*
 * Checks six command-line arguments in a fixed order and, if all pass, packs them with the
 * machine's ID into an XMLHeaderVM, which it hands to SDK.CreateXML along with a progress
 * callback. Each failed check prints a message and returns its own negative code, and the SDK's
 * return value becomes the exit code. Any exception is printed, appended to Trace.txt in the
 * working directory and turned into -100.
 */
using System;
using System.IO;
using SAF_T.Common.Helpers;
using SAF_T.DataModel;
using SAF_T.SDK;

namespace SAF_T.XMLGenerator
{
    public class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                // The count check comes first so that later args indexing stays in range; with
                // five arguments, for example, it returns -1 before args[5] is read.
                if (args.Length != NUMBER_OF_PARAMETERS)
                {
                    Console.WriteLine($"Trebuie sa furnizati aplicatiei la lansare un numar de {NUMBER_OF_PARAMETERS} parametrii");
                    return -1;
                }
                if (!Directory.Exists(args[0]))
                {
                    Console.WriteLine("Calea catre directorul de import este invalida sau nu exista!");
                    return -2;
                }
                if (!Directory.Exists(args[1]))
                {
                    Console.WriteLine("Calea catre directorul unde se salveaza fisierele XML este invalida sau nu exista!");
                    return -3;
                }
                // The match is exact and case-sensitive, so "True" is rejected; the codes then run
                // from -1 to -6 and jump to -9 for the sixth argument.
                if (args[2] != "true" && args[2] != "false")
                {
                    Console.WriteLine("Parametrul al treilea poate avea doar valoarea true sau false!");
                    return -4;
                }
                if (args[3] != ".xls" && args[3] != ".xlsx")
                {
                    Console.WriteLine("Parametrul al patrulea poate avea doar valoarea .xls sau .xlsx!");
                    return -5;
                }
                if (args[4] != "d406" && args[4] != "d406t")
                {
                    Console.WriteLine("Parametrul al cincilea poate avea doar valoarea d406 sau d406t!");
                    return -6;
                }
                if (args[5] != "true" && args[5] != "false")
                {
                    Console.WriteLine("Parametrul al saselea poate avea doar valoarea true sau false!");
                    return -9;
                }

                // Convert.ToBoolean cannot throw here, because args[2] and args[5] have already
                // matched "true" or "false" literally.
                var viewModel = new XMLHeaderVM(false)
                {
                    ComputerID = ComputerHelper.GetComputerID(),
                    PathToInputFiles = args[0],
                    PathWhereToSaveXMLFile = args[1],
                    IsValidatingXML = Convert.ToBoolean(args[2]),
                    ExcelType = args[3],
                    DeclarationType = args[4],
                    IsCheckingContentXML = Convert.ToBoolean(args[5])
                };

                return SDK.SDK.CreateXML(viewModel, ProcesMessagesFromGeneratorAndValidator);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // The nested try keeps a failure to write Trace.txt from replacing the -100
                // result, and that failure goes unreported.
                try
                {
                    var writer = new StreamWriter("Trace.txt", true);
                    writer.WriteLine(DateTime.Now.ToString() + " - " + ex.ToString());
                    writer.Flush();
                    writer.Close();
                }
                catch { }
                return -100;
            }
        }

        private const int NUMBER_OF_PARAMETERS = 6;

        /// <summary>
        /// The callback prints each message with its progress value and always returns 0.
        /// </summary>
        private static int ProcesMessagesFromGeneratorAndValidator(string Message, int Progress)
        {
            Console.WriteLine($"Progress: {Progress} Processing: {Message}");
            return 0;
        }
    }
}
