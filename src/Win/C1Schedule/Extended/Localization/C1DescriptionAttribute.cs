using System;
using System.ComponentModel;
using C1.Win.Localization;

namespace C1.Win.C1Schedule.Extended.Localization
{
	/// <summary>
	/// A description looked up by key in Strings.ResourceManager for Strings.UICulture, falling
	/// back to the default text.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class C1DescriptionAttribute : DescriptionAttribute
	{
		private readonly string _key;

		public C1DescriptionAttribute(string key, string defaultDescription)
			: base(defaultDescription)
		{
			_key = key;
		}

		public override string Description
		{
			get { return StringsManager.GetString(typeof(Strings), _key, DescriptionValue); }
		}
	}
}
