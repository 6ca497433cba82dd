/*
 * Represents an ordered pair of element IDs whose identity is its text form "from,to": equality
 * and the hash both use that text, cached on first use. IsDifferentPair compares hash codes only.
 */
using System;
namespace DiagramConversion
{
	internal class ElementPair
	{
		internal ElementPair(int iFromID, int iToID)
		{
			this.FromId = iFromID;
			this.ToId = iToID;
		}
		/// <summary>
		/// Keeps the given text as the identity, so "01,2" parsed here is not equal to new
		/// ElementPair(1, 2). A missing second part leaves ToId at 0, and non-numeric parts throw
		/// FormatException.
		/// </summary>
		internal ElementPair(string sAsShortCommaDelimitedString)
		{
			this.asShortCommaDelimitedString = sAsShortCommaDelimitedString;
			string[] array = this.asShortCommaDelimitedString.Split(new char[]
			{
				','
			});
			if (array.Length != 0)
			{
				this.FromId = int.Parse(array[0]);
			}
			if (array.Length > 1)
			{
				this.ToId = int.Parse(array[1]);
			}
		}
		internal string ToCommaDelimited()
		{
			if (this.asShortCommaDelimitedString == null)
			{
				this.asShortCommaDelimitedString = this.FromId.ToString() + "," + this.ToId.ToString();
			}
			return this.asShortCommaDelimitedString;
		}
		/// <summary>
		/// The hash is cached, so later changes to FromId or ToId are not reflected.
		/// </summary>
		public override int GetHashCode()
		{
			if (!this.hashCodeIsSet)
			{
				string text = this.ToCommaDelimited();
				this.hashCode = text.GetHashCode();
				this.hashCodeIsSet = true;
			}
			return this.hashCode;
		}
		public override bool Equals(object obj)
		{
			ElementPair other = obj as ElementPair;
			return other != null && this.ToCommaDelimited().Equals(other.ToCommaDelimited());
		}
		internal bool IsDifferentPair(ElementPair otherPairOfConnectedElements)
		{
			return otherPairOfConnectedElements.GetHashCode() != this.GetHashCode();
		}
		internal static string FromToIdKeyName = "FromID_ToID";
		internal int FromId;
		internal int ToId;
		protected string asShortCommaDelimitedString;
		protected int hashCode;
		protected bool hashCodeIsSet;
	}
}
