/*
 * Defines a configuration section whose one required child, Types, holds the TypeElement
 * collection of search types.
 */
using System.Configuration;

namespace NoDupe
{
	public class SearchTypesConfigSection : ConfigurationSection
	{
		static ConfigurationPropertyCollection _properties;
		static ConfigurationProperty _propTypes;

		/// <summary>
		/// Each new instance rebuilds the static property objects, so Properties and Types use
		/// those of the latest instance.
		/// </summary>
		public SearchTypesConfigSection()
		{
			_propTypes = new ConfigurationProperty("Types", typeof(TypeElementCollection), null, ConfigurationPropertyOptions.IsRequired);

			_properties = new ConfigurationPropertyCollection();
			_properties.Add(_propTypes);
		}

		protected override ConfigurationPropertyCollection Properties
		{
			get
			{
				return _properties;
			}
		}

		[ConfigurationProperty("Types")]
		public TypeElementCollection Types
		{
			get
			{
				return (TypeElementCollection)base[_propTypes];
			}
		}
	}
}
