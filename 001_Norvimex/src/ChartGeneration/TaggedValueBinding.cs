using EA;

namespace ChartGeneration
{
    /// <summary>
    /// Helper class that wraps a EA tagged value ando assoicates it with a template chart property.
    /// </summary>
    class TaggedValueBinding
    {
        ///<summary>
        /// The tagged value.
        ///</summary>
        internal TaggedValue TaggedValue;

        ///<summary>
        /// The virtual tagged value configured by the Prototype element and from which the value will be sourced. 
        ///</summary>   
        internal PropertyMapping TemplateProperty;

        /// <summary>
        /// Links a tagged value to the property mapping it takes its value from.
        /// </summary>
        internal TaggedValueBinding(TaggedValue tv, PropertyMapping templChartedProperty)
        {
            this.TaggedValue = tv;
            this.TemplateProperty = templChartedProperty;
        }
    }
}
