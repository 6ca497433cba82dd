/*
 * Classifies chart generation elements; Undefined is the zero default.
 */
namespace ChartGeneration
{
  enum ChartGenerationElementKind
  {
    Undefined,
    ChartGenerationElementPrototype,
    ChartGenerator,
    UserElementThatHasChartGenerationElementPrototypeWithStereotype
  }
}
