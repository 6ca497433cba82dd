using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Norvimex.Tests
{
    // LanguageTransformer: each command run through Main (as `LanguageTransformer.exe …`) on a model
    // file the test builds, read back with SQL; then the argument, licence and ExitOnError rules.
    public class LanguageTransformerTests
    {
        /// <summary>
        /// Console text of the last Run, kept for the assertions after it.
        /// </summary>
        private static string Output;

        // One run of the program, as a new process would start it (the exit code starts at 1).
        private static int Run(params string[] args)
        {
            Norvimex.Settings.ModeConstants.currentMode = 1;
            // Output is captured and restored in finally, so a throwing Main still leaves the
            // console as it was and Output filled.
            TextWriter previous = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try { return Norvimex.LanguageTransformer.Program_LanguageTransformer.Main(args); }
            finally { Console.SetOut(previous); Output = writer.ToString(); }
        }

        // A model file that the program opens by its path, as the host's user would give it.
        private static TestModel NewModel()
        {
            var model = new TestModel();
            // Drops the repository a previous run may hold, so Main opens this test's file.
            App.DiagramMaintenance.RepositoryHolder.Invalidate();
            return model;
        }

        private static EA.Diagram AddDiagram(TestModel model, string type, string stereotype)
        {
            EA.Diagram diagram = model.Package.Diagrams.AddNew("D", type);
            // The diagram stereotype lives in StyleEx as "MDGDgm=<stereotype>;", and the
            // assertions read it back in that form.
            diagram.StyleEx = "MDGDgm=" + stereotype + ";";
            diagram.Update();
            return diagram;
        }

        private static string Temp(string extension, string text)
        {
            // A fresh GUID per file keeps repeated or parallel runs from writing to the same path.
            string path = Path.Combine(Path.GetTempPath(), "lt-" + Guid.NewGuid().ToString("N") + extension);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ChangeElementTypeChangesExactlyTheMatchingElementsAndSetsTheTag()
        {
            using (var model = NewModel())
            {
                EA.Element a = model.AddElement("A", "Class", "LABN_Old");
                model.SetTag(a, "Cost", "10");
                model.AddElement("B", "Class", "LABN_Old");
                model.AddElement("C", "Component", "LABN_Old");
                model.AddElement("D", "Class", "LABN_Other");

                // The arguments are the from type and stereotype, the to type and stereotype, then
                // a tag name and value set on each changed element.
                Assert.Equal(0, Run("ChangeElementType", model.Path, "Class", "LABN_Old", "Component", "LABN_New", "Owner", "me"));
                // Only A and B match both type and stereotype. Packages also have a t_object row,
                // hence the filter.
                Assert.Equal("A:Component:LABN_New B:Component:LABN_New C:Component:LABN_Old D:Class:LABN_Other ",
                    Rows(model.Query("select Name || ':' || Object_Type || ':' || Stereotype as R from t_object where Object_Type <> 'Package' order by Name")));
                // A keeps its Cost tag; only the changed elements get Owner.
                Assert.Equal("A:Cost=10 A:Owner=me B:Owner=me ",
                    Rows(model.Query("select o.Name || ':' || p.Property || '=' || p.Value as R from t_objectproperties p join t_object o on o.Object_ID = p.Object_ID order by o.Name, p.Property")));
            }
        }

        [Fact]
        public void ChangeConnectorTypeChangesAndReversesTheMatchingConnectors()
        {
            using (var model = NewModel())
            {
                EA.Element a = model.AddElement("A", "Class", "LABN_App");
                EA.Element b = model.AddElement("B", "Class", "LABN_App");
                EA.Connector flow = model.Connect(a, b, "Association", "LABN_Flow");
                EA.Connector other = model.Connect(a, b, "Association", "LABN_Other");

                // With /reversedirection the changed connector's start and end swap. The
                // LABN_Other one keeps its type and direction.
                Assert.Equal(0, Run("ChangeConnectorType", model.Path, "/all", "/reversedirection", "Association", "LABN_Flow", "Dependency", "LABN_Uses"));
                string sql = "select Connector_Type || ':' || Stereotype || ':' || Start_Object_ID || '>' || End_Object_ID as R from t_connector where Connector_ID = ";
                Assert.Equal("Dependency:LABN_Uses:" + b.ElementID + ">" + a.ElementID + " ", Rows(model.Query(sql + flow.ConnectorID)));
                Assert.Equal("Association:LABN_Other:" + a.ElementID + ">" + b.ElementID + " ", Rows(model.Query(sql + other.ConnectorID)));
                // The changed connector's middle label shows the new stereotype, and its
                // destination becomes navigable.
                Assert.Equal("«LABN_Uses»:1 ", Rows(model.Query("select Btm_Mid_Label || ':' || DestIsNavigable as R from t_connector where Connector_ID = " + flow.ConnectorID)));
            }
        }

        [Fact]
        public void ChangeDiagramTypeChangesTheDiagramsOfTheGivenTypeAndStereotype()
        {
            using (var model = NewModel())
            {
                EA.Diagram old = AddDiagram(model, "Logical", "OldView");
                EA.Diagram other = AddDiagram(model, "Logical", "OtherView");

                Assert.Equal(0, Run("ChangeDiagramType", model.Path, "Logical", "OldView", "Custom", "NorvimexView"));
                Assert.Equal("Custom:MDGDgm=NorvimexView; Logical:MDGDgm=OtherView; ",
                    Rows(model.Query("select Diagram_Type || ':' || StyleEx as R from t_diagram where Diagram_ID in (" + old.DiagramID + "," + other.DiagramID + ") order by Diagram_ID")));
            }
        }

        [Fact]
        public void ChangeDiagramTypesDefinedInCsvAppliesEachRowWithTheGivenDelimiter()
        {
            using (var model = NewModel())
            {
                AddDiagram(model, "Logical", "ViewA");
                AddDiagram(model, "Component", "ViewB");
                // The header row comes first. "*" as the from type matches any type, so the
                // Component diagram with ViewB is changed too. The delimiter is the last argument.
                string csv = Temp(".csv", "FromType;FromStereotype;ToType;ToStereotype\r\nLogical;ViewA;Custom;NorvimexA\r\n*;ViewB;Custom;NorvimexB\r\n");

                Assert.Equal(0, Run("ChangeDiagramTypesDefinedInCsv", model.Path, csv, ";"));
                Assert.Equal("Custom:MDGDgm=NorvimexA; Custom:MDGDgm=NorvimexB; ",
                    Rows(model.Query("select Diagram_Type || ':' || StyleEx as R from t_diagram order by Diagram_ID")));
                File.Delete(csv);
            }
        }

        // TvRename and TvDelete are refused to an unlicensed run (see the licence test); behind the
        // check they call these.
        [Fact]
        public void TvRenameAndTvDeleteChangeOnlyTheNamedTagOfTheStereotype()
        {
            using (var model = NewModel())
            {
                EA.Element a = model.AddElement("A", "Class", "LABN_App");
                EA.Element b = model.AddElement("B", "Class", "LABN_Other");
                model.SetTag(a, "Cost", "1");
                model.SetTag(a, "Owner", "me");
                model.SetTag(b, "Cost", "2");

                // Only the LABN_App element's tag is renamed; B's Cost stays.
                Assert.True(DiagramConversion.TagPropertyList.RenameTagInRepository(model.Path, "Cost", "Price", "LABN_App", "", true));
                Assert.Equal("A:Owner A:Price B:Cost ", Tags(model));
                Assert.True(DiagramConversion.TagPropertyList.DeleteTagInRepository(model.Path, "Owner", "LABN_App", "", true));
                Assert.Equal("A:Price B:Cost ", Tags(model));
            }
        }

        [Fact]
        public void SynchronizeStereotypesExtendedCopiesTheTemplatePropertiesToElementsOfTheStereotype()
        {
            using (var model = NewModel())
            {
                EA.Package templates = model.Root.Packages.AddNew("Templates", "");
                templates.Update();
                EA.Element template = model.AddElement("T", "Class", "LABN_App", templates);
                EA.Element element = model.AddElement("E", "Class", "LABN_App");
                Func<string, string> property = v => "@PROP=@NAME=_defaultDiagramType@ENDNAME;@TYPE=string@ENDTYPE;@VALU=" + v + "@ENDVALU;@PRMT=@ENDPRMT;@ENDPROP;";
                // Custom properties are stored in t_xref rows keyed by the element's GUID. Here
                // the template holds Custom and the element Logical.
                model.Repository.Execute("insert into t_xref (Name, Client, Description) values ('CustomProperties', '" + template.ElementGUID + "', '" + property("Custom") + "')");
                model.Repository.Execute("insert into t_xref (Name, Client, Description) values ('CustomProperties', '" + element.ElementGUID + "', '" + property("Logical") + "')");

                // The leading underscore keeps the command out of the usage list (see
                // UsageAndArgumentChecks), yet Main still runs it.
                Assert.Equal(0, Run("_SynchronizeStereotypesExtended", model.Path, templates.PackageGUID));
                Assert.Contains("@VALU=Custom@", model.Query("select Description from t_xref where Client = '" + element.ElementGUID + "'"));
            }
        }

        // Script mode: comments stripped, the repository inserted into each line, variables set by
        // Set expanded, quoted arguments kept whole.
        [Fact]
        public void ScriptRunsEachLineOnTheRepositoryGivenOnTheCommandLine()
        {
            using (var model = NewModel())
            {
                model.AddElement("A", "Class", "LABN_Old");
                AddDiagram(model, "Logical", "OldView");
                string nl = System.Environment.NewLine;
                // Were the commented-out line run, it would change OldView to NorvimexLost first,
                // and the later ChangeDiagramType could no longer find OldView. NorvimexView at
                // the end therefore proves that comments are skipped.
                string script = Temp(".lpsc", "/* changes" + nl + " of a script */" + nl + "// ChangeDiagramType Logical OldView Custom NorvimexLost" + nl
                    + "Set LT_STEREOTYPE=LABN_New" + nl
                    + "ChangeElementType Class LABN_Old Component %LT_STEREOTYPE% \"Tag Name\" \"a value\"" + nl
                    + "ChangeDiagramType Logical OldView Custom NorvimexView" + nl);
                try
                {
                    // The script path comes first and the repository second.
                    Assert.Equal(0, Run(script, model.Path));
                }
                finally
                {
                    // This is a static flag; it is reset so later tests in the same process do not
                    // run as a script.
                    Norvimex.Commands.CommandPipeline.IsNorvimexScriptMode = false;
                    File.Delete(script);
                }
                Assert.Equal("Component:LABN_New ", Rows(model.Query("select Object_Type || ':' || Stereotype as R from t_object where Name = 'A'")));
                // Quoted arguments keep their space, so the tag name is "Tag Name".
                Assert.Equal("Tag Name=a value ", Rows(model.Query("select Property || '=' || Value as R from t_objectproperties")));
                Assert.Equal("Custom:MDGDgm=NorvimexView; ", Rows(model.Query("select Diagram_Type || ':' || StyleEx as R from t_diagram")));
            }
        }

        // ExitOnError: a later failure ends the script and mails the error through the configured
        // SMTP server (a listener on this machine).
        [Fact]
        public async Task ExitOnErrorStopsTheScriptAndMailsTheError()
        {
            // Port 0 lets the system pick a free port, which the config reads back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Accepts on another thread, since Run blocks until the script has ended.
            Task<string> mail = Task.Run(() => ReceiveOneMail(listener));
            string config = Temp(".xml", "<SmtpServerConfiguration><Host>127.0.0.1</Host><ClientPort>" + ((IPEndPoint)listener.LocalEndpoint).Port
                + "</ClientPort><EnableSSL>false</EnableSSL><UserName>u</UserName><Password>p</Password></SmtpServerConfiguration>");
            using (var model = NewModel())
            {
                model.AddElement("A", "Class", "LABN_Old");
                string nl = System.Environment.NewLine;
                // The first change targets a stereotype an unlicensed run is refused, which
                // triggers ExitOnError; the third line must not run.
                string script = Temp(".lpsc", "ExitOnError ErrorMessageSender=lt@localhost ErrorMessageSendTo=admin@localhost SmtpServerConfigFile=" + config + nl
                    + "ChangeElementType Class LABN_Old Component NotNorvimex" + nl
                    + "ChangeElementType Class LABN_Old Component LABN_New" + nl);
                try
                {
                    Run(script, model.Path);
                    // The mail must arrive within 20 seconds, so the test fails instead of waiting
                    // forever.
                    Assert.Same(mail, await Task.WhenAny(mail, Task.Delay(20000)));
                }
                finally
                {
                    Norvimex.Commands.CommandPipeline.IsNorvimexScriptMode = false;
                    // Stopping the listener also ends an AcceptTcpClient that is still waiting.
                    listener.Stop();
                    File.Delete(script);
                    File.Delete(config);
                }
                string text = await mail;
                Assert.Contains("To: admin@localhost", text);
                Assert.Contains("Last encountered error: " + ConfigKeys.ConfigNames.STANDARD_LICENSE_REQUIRED, text);
                // Neither change was applied.
                Assert.Equal("Class:LABN_Old ", Rows(model.Query("select Object_Type || ':' || Stereotype as R from t_object where Name = 'A'")));
            }
        }

        [Fact]
        public void UsageAndArgumentChecks()
        {
            // With no arguments the exit code is 1 and the command list is printed.
            Assert.Equal(1, Run());
            Assert.Contains("Available Commands", Output);
            Assert.Contains("TvDelete", Output);
            Assert.DoesNotContain("_SynchronizeStereotypesExtended", Output);

            // "?" prints the help of each command with its arguments.
            Assert.Equal(1, Run("?"));
            Assert.Contains("Command: ChangeConnectorType", Output);
            Assert.Contains("[ToTagValue]: The tag value for that named tag.", Output);
            Norvimex.Settings.SingletonRegistry.CleanupSingletons();

            using (var model = NewModel())
            {
                model.AddElement("A", "Class", "LABN_Old");
                // The lowercase name still finds the command, since the answer is its usage and
                // not "Unsupported command". Two arguments are too few, though.
                Assert.Equal(1, Run("changeelementtype", model.Path, "Class", "LABN_Old"));
                Assert.Contains("Usage : ", Output);
                Assert.Equal(1, Run("Rename", model.Path, "A", "B"));
                Assert.Contains("Unsupported command : Rename", Output);
                Assert.Equal("Class:LABN_Old ", Rows(model.Query("select Object_Type || ':' || Stereotype as R from t_object where Name = 'A'")));
            }
        }

        // Unlicensed: element and connector changes only to Norvimex-prefixed stereotypes, diagram
        // changes only to stereotypes containing "Norvimex"; tag commands not at all.
        [Fact]
        public void UnlicensedRunIsRefusedAnyOtherTarget()
        {
            using (var model = NewModel())
            {
                EA.Element a = model.AddElement("A", "Class", "LABN_Old");
                model.SetTag(a, "Cost", "1");
                AddDiagram(model, "Logical", "OldView");

                Assert.Equal(1, Run("ChangeElementType", model.Path, "Class", "LABN_Old", "Component", "Other"));
                Assert.Contains(ConfigKeys.ConfigNames.STANDARD_LICENSE_REQUIRED, Output);
                Assert.Equal(1, Run("ChangeDiagramType", model.Path, "Logical", "OldView", "Custom", "OtherView"));
                // A refused diagram change reports this message rather than the licence text.
                Assert.Contains("There is no DoDAF 2 View to modify", Output);
                Assert.Equal(1, Run("TvRename", model.Path, "Cost", "Price", "LABN_Old"));
                Assert.Contains(ConfigKeys.ConfigNames.STANDARD_LICENSE_REQUIRED, Output);

                Assert.Equal("Class:LABN_Old ", Rows(model.Query("select Object_Type || ':' || Stereotype as R from t_object where Name = 'A'")));
                Assert.Equal("Logical:MDGDgm=OldView; ", Rows(model.Query("select Diagram_Type || ':' || StyleEx as R from t_diagram")));
                Assert.Equal("A:Cost ", Tags(model));
            }
        }

        [Fact]
        public void ExitOnErrorTakesAllThreeMessagingArgumentsOrNone()
        {
            // Host and port alone are enough for the command to accept the file.
            string config = Temp(".xml", "<SmtpServerConfiguration><Host>127.0.0.1</Host><ClientPort>25</ClientPort></SmtpServerConfiguration>");
            Func<string[], bool> execute = args =>
                Norvimex.Commands.LanguageTransformerCommandFactory.LanguageTransformerCommandFactoryInstance.CreateCommand(args).Execute();
            Assert.True(execute(new[] { "ExitOnError" }));
            // Two of the three messaging arguments are refused.
            Assert.False(execute(new[] { "ExitOnError", "ErrorMessageSender=a@b.c", "ErrorMessageSendTo=d@e.f" }));
            Assert.True(execute(new[] { "ExitOnError", "ErrorMessageSender=a@b.c", "ErrorMessageSendTo=d@e.f", "SmtpServerConfigFile=" + config }));
            Assert.Equal("d@e.f", Norvimex.Commands.CommandPipeline.sExitScript_ErrorMessageSendTo);
            File.Delete(config);
        }

        /// <summary>
        /// Name:Property of each tag, sorted by element and then property.
        /// </summary>
        private static string Tags(TestModel model) =>
            Rows(model.Query("select o.Name || ':' || p.Property as R from t_objectproperties p join t_object o on o.Object_ID = p.Object_ID order by o.Name, p.Property"));

        // The R column of each row, each followed by a space.
        private static string Rows(string xml)
        {
            var rows = new StringBuilder();
            foreach (System.Xml.XmlNode node in LoadXml(xml).SelectNodes("//Row/R"))
            {
                rows.Append(node.InnerText).Append(' ');
            }
            return rows.ToString();
        }

        private static System.Xml.XmlDocument LoadXml(string xml)
        {
            var document = new System.Xml.XmlDocument();
            document.LoadXml(xml);
            return document;
        }

        // A minimal SMTP exchange: answers each command, returns the message text.
        private static string ReceiveOneMail(TcpListener listener)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream);
                // SMTP lines end in CRLF. AutoFlush sends each reply at once, as the client waits
                // for it before going on.
                var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
                var message = new StringBuilder();
                bool inData = false;
                // In SMTP the server speaks first.
                writer.WriteLine("220 localhost");
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    // A line holding only "." ends the data. Headers such as "To:" come within the
                    // data, so they land in message.
                    if (inData && line == ".") { inData = false; writer.WriteLine("250 OK"); }
                    else if (inData) { message.AppendLine(line); }
                    else if (line == "DATA") { inData = true; writer.WriteLine("354 Go on"); }
                    else if (line == "QUIT") { writer.WriteLine("221 Bye"); break; }
                    else { writer.WriteLine("250 OK"); }
                }
                return message.ToString();
            }
        }
    }
}
