using Xunit;

namespace Norvimex.Tests
{
    // Rules of the shared core (003) that the add-in and the LanguageTransformer rest on.
    public class CoreTests
    {
        [Fact]
        public void SqlDialectAdaptsQueriesForSqlite()
        {
            using (var model = new TestModel())
            {
                var dialect = new DiagramConversion.SqlDialect(model.Repository);
                // "top 5" becomes a trailing "limit 5". In the like pattern, '*' becomes '%' and
                // '?' becomes '_'.
                string sql = dialect.AdaptQuery("select top 5 Name from t_object where Name like 'A*x?'");
                Assert.Equal("select Name from t_object where Name like 'A%x_' limit 5", sql.Trim());
                Assert.Equal("||", dialect.ConcatOperator);
                Assert.Equal("%", dialect.WildcardCharacter);
            }
        }

        [Fact]
        public void CsvKeyValueMapLoadsRowsAndLooksUpBothWays()
        {
            var map = new CsvMapping.CsvKeyValueMap();
            // With true, the first line is a header and is not loaded as a mapping, as the Null
            // check below shows.
            Assert.True(map.LoadFromCsvString("Key,Value\r\na,b\r\nc,d", true));
            Assert.Equal("d", map.GetValueByKey("c"));
            Assert.Equal("a", map.GetKeyByValue("b"));
            Assert.Null(map.GetValueByKey("Key"));
            // A row without a value fails the whole load.
            Assert.False(new CsvMapping.CsvKeyValueMap().LoadFromCsvString("Key,Value\r\nlonely", true));
        }

        [Fact]
        public void MathEvaluatorHonoursPrecedenceAndVariables()
        {
            var evaluator = new MathEvaluation.MathEvaluator();
            // Multiplication first gives 1+6-4 = 3.
            Assert.True(evaluator.Evaluate("1+2*3-4", out double result, false));
            Assert.Equal(3, result);
            evaluator.SetVariable("x", 4);
            Assert.True(evaluator.Evaluate("(x+1)/2", out result, false));
            Assert.Equal(2.5, result);
            // '^' binds tighter than '*', so this is 2*9 = 18.
            Assert.True(evaluator.Evaluate("2*3^2", out result, false));
            Assert.Equal(18, result);
            // Evaluated left to right with a unary minus: (8/-2)*2 = -8.
            Assert.True(evaluator.Evaluate("8/-2*2", out result, false));
            Assert.Equal(-8, result);
            // An unclosed parenthesis makes Evaluate return false.
            Assert.False(evaluator.Evaluate("2*(3", out result, false));
        }

        [Fact]
        public void DelimitedPropertyListSetsAndReadsEntries()
        {
            // The empty entry between ";;" is dropped. SetProperty returns the rebuilt list, and
            // every entry ends in ';'.
            var list = new Norvimex.Reporting.DelimitedPropertyList("A=1;;B=2");
            Assert.Equal("2", list.GetProperty("B"));
            Assert.Equal("A=1;B=9;", list.SetProperty("B", "9"));
            // The list keeps B=9 from the call before, and a new key is appended at the end.
            Assert.Equal("A=1;B=9;C=3;", list.SetProperty("C", "3"));
            Assert.Null(list.GetProperty("D"));
        }
    }
}
