/*
 * Applies a batch of diagram type and stereotype changes listed in a CSV file. Execute reads the
 * repository path, the file path and an optional delimiter. ChangeDiagramTypesDefinedInCSV then
 * opens the repository and parses the file with the Visual Basic TextFieldParser. It calls
 * DiagramTypeConverter once for each data row. The repository and the parser are both closed in
 * the finally block, so both stay open for the whole row loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiagramConversion;
using ParameterDefinitions;

namespace Norvimex.Commands
{
    internal class CmdChangeDiagramTypesDefinedInCsv : CmdAbstractTransformLanguage
    {
        internal CmdChangeDiagramTypesDefinedInCsv()
            : base()
        {
            SetDescription(new CommandDescription(

                "Change diagram types in a model repository based on a CSV configuration file.\r\n" +
                "Wild cards '*' and '-' used in command ChangeDiagramType are applicable.",

                new List<ParameterDefinition>
                {
                    new ParameterDefinition("SourceRepoPathName", "Path name of the source model repository where the diagrams must be changed.",true),
                    new ParameterDefinition("CsvConfigPathName", 
                    "Path name of the CSV configuration file.\r\n"+
                    "     The first row in the CSV file is fixed and contains the field headers:\r\n"+
                    "     FromType,FromStereotype,ToType,ToStereotype", true),
                    new ParameterDefinition("CsvFieldDelimiter", "The field delimiter in the CSV configuration file (default is ',')",false),


                }
            ));

        }

        internal override bool Execute()
        {
            bool bArgOk = false;
            string sourceRepoPathName = "";
            string sCsvFileName = "";
            // A comma is used when the fourth argument is absent; any given string is used as the
            // delimiter as it is.
            string sCsvFieldDelimiter=",";

            if (Args.Count() >= 3)
            {
                sourceRepoPathName = Args[1];
                sCsvFileName = Args[2];

                if (Args.Count() >= 4)
                {
                    sCsvFieldDelimiter = Args[3];
                }

                bArgOk = true;
            }
            if (bArgOk)
            {
                return ChangeDiagramTypesDefinedInCSV(sourceRepoPathName, sCsvFileName, sCsvFieldDelimiter);
            }

            else
            {
                ShowCommandUsage();
                return false;
            }

        }

        internal static bool ChangeDiagramTypesDefinedInCSV(string sourceRepoPathName, string sCsvFileName, string sCsvFieldDelimiter)
        {
            bool bOk = false;
            LicensedRepositoryManager cr = LicensedRepositoryManager.LicensedInstance;

            // The repository is opened before the CSV file is touched; if opening fails, the file
            // is never read.
            if (!cr.OpenLicensedRepository(sourceRepoPathName, true, true, false))
            {
                return false;
            }
            Microsoft.VisualBasic.FileIO.TextFieldParser csvParser =
                new Microsoft.VisualBasic.FileIO.TextFieldParser(sCsvFileName);
            if (csvParser is null)
            {
                return false;
            }

            // Delimited mode splits each line on the delimiter given in the command.
            csvParser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
            csvParser.SetDelimiters(new string[] { sCsvFieldDelimiter });

            try
            {
                // Starts true, so a file holding only the header row, or no rows at all, returns
                // true.
                bOk = true;
                int nRow = 0;
                while (!csvParser.EndOfData)
                {
                    //Read every row in CSV file
                        //Read current line fields, pointer moves to the next line.
                        //fields[0] is the FromType
                        //fields[1] is the FromStereotype
                        //fields[2] is the ToType
                        //fields[3] is the ToStereotype
                        string[] fields = csvParser.ReadFields();
                        // nRow counts every row read, header included, so the header is always row
                        // 1.
                        nRow += 1;
                        if (nRow != 1)
                        {
                            //Skip the first row (header)
                            if (fields.Count() >= 4)
                            {
                            // Columns beyond the fourth are ignored.
                            string sFromType = fields[0];
                            string sFromStereotype = fields[1];
                            string sToType = fields[2];
                            string sToStereotype = fields[3];

                            // Each data row is converted by its own call, in file order.
                            bOk = DiagramTypeConverter.ChangeDiagramsTypeAndStereotype(sFromType, sFromStereotype, sToType, sToStereotype);
                            }
                            else
                            {
                                // A row with fewer than four fields stops processing: later rows
                                // are not read and the method returns false.
                                bOk = false;
                                break;
                            }
                        }
                    }

                }
                    catch (Exception)
            {
                // Exceptions, such as a malformed line reported by ReadFields, are discarded and
                // show up only as false.
                bOk = false;
                }
                finally
            {
                // The repository is closed before the parser.
                if(!(cr is null))cr.CloseFileAndShutdown();
                csvParser.Close();
            }
            return bOk;
        }
    }
}
