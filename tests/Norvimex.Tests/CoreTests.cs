using Xunit;

namespace Norvimex.Tests
{
    public class CoreTests
    {
        [Fact]
        public void TestModelReadsBackThroughSql()
        {
            using (var model = new TestModel())
            {
                EA.Element a = model.AddElement("A", "Class", "LABN_Application");
                EA.Element b = model.AddElement("B", "Class", "LABN_Node");
                model.Connect(a, b, "Association", "");
                string xml = model.Query("select Name, Stereotype from t_object where Object_Type = 'Class'");
                Assert.Contains("<Name>A</Name><Stereotype>LABN_Application</Stereotype>", xml);
                Assert.Contains("<Name>B</Name>", xml);
            }
        }
    }
}
