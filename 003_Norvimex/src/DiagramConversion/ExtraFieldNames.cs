using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DiagramConversion
{
	/// <summary>
	///存储特殊属性的类型及其名称。
	/// </summary>
	class ExtraFieldNames:
		Dictionary<ParentScope, string> // dictionary key type: A type of extra properties 特殊属性的类型。 //, value type: the name of the custom property
	{
		static ExtraFieldNames instance;

		// Get a singleton instance of this class with all supported fields
		internal static ExtraFieldNames Instance
		{
			get
			{
				// The instance is created lazily; the lazy creation is not guarded for use across
				// threads.
				return instance ??
					(instance = new ExtraFieldNames ());
			}
		}

		// Get a fresh instance of this class with all supported fields
		internal static ExtraFieldNames ResetInstance()
		{
			// Replaces the shared instance, so later reads of Instance see the new one.
			return instance =
				new ExtraFieldNames ();
		}

		// Constructor for new singleton instance init all custom properties
		// 默认初始化所有特殊属性类型及其名称。
		internal ExtraFieldNames()
		{
			// These display names are the lookup keys for FindTypeByName and ContainsName.
			// Changing the text breaks any names already stored.
			this.Add (ParentScope.RootPackage, "(Root Package)");
			this.Add (ParentScope.ParentPackages, "(Parent Packages)");
			this.Add (ParentScope.ParentElements, "(Parent Elements)");
		}

		// Get all verbatim SelectorOption items
		internal List<string> GetValueList() //as List<string>()
		{
			return this.Values.ToList ();
		}

		// Get all verbatim SelectorOption items in an array
		internal string[] GetValueArray() //as array
		{
			return this.GetValueList ().ToArray ();
		}

		// Get all trimmed SelectorOption items without () in an array for ListBoxControl if needed
		internal string[] GetValuesWithoutParentheses()
		{
			char[] trimChars =
				{
					'(',
					')'
				};
			List<string> liResult =
				new List<string> ();
			foreach (string item in this.GetValueList ())
			{
				// Trim removes parentheses only at the ends, e.g. "(Root Package)" becomes "Root
				// Package".
				liResult.Add (item.Trim (trimChars));
			}

			return liResult.ToArray ();
		}

		// Get name of an EA target element extra property
		internal string GetName(ParentScope extraFieldType)
		{
			return this[extraFieldType];
		}

		// Get the extra field type from a name
		internal ParentScope? FindTypeByName(string name)
		{
			foreach(var item in this)
			{
				// The match ignores case, unlike ContainsName, which is case-sensitive.
				if(item.Value.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					return item.Key;
				}
			}
			return null;
		}

		// Is a given name one of the extra property names of an EA element?
		internal bool ContainsName(string sPropertyName) // => bool
		{
			return this.ContainsValue (sPropertyName);
		}
	}
}
