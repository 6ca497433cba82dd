/*
 * Kinds of user selection that chart generation tells apart before it acts.
 */
using EA;
using Norvimex.CoreTypeWrappers;

namespace ChartGeneration
{
    enum ChartGenerationTarget
    {
        Undefined,
        ChartGenerationElementPrototype,
        ChartGenerator,
        UserElementThatHasChartGenerationElementPrototypeWithStereotype
    }
}
