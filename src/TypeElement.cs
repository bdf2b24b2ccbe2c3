/*
 * Describes one search type as a configuration element with eight settings: a key name, an
 * extension string, flags for music tags, directory matching and system entries, and minimum and
 * maximum file sizes. Each property reads and writes its value through the base
 * ConfigurationElement indexer, using the ConfigurationProperty objects built in the constructor.
 * Copy moves all eight values from another element.
 */
using System.Configuration;
using System;

namespace NoDupe
{
	public class TypeElement : ConfigurationElement
	{
		readonly ConfigurationProperty _propName;
		readonly ConfigurationProperty _propExtensions;
		readonly ConfigurationProperty _propIgnoreMusicTags;
		readonly ConfigurationProperty _propMatchDirectories;
		readonly ConfigurationProperty _propSystemType;
		readonly ConfigurationProperty _propSystemDefault;
		readonly ConfigurationProperty _propMinimumFileSize;
		readonly ConfigurationProperty _propMaximumFileSize;

		readonly ConfigurationPropertyCollection _properties;

		/// <summary>
		/// Builds this instance's property set, which the Properties override returns, so the
		/// configuration system reads and writes exactly these eight attributes. Name is the key
		/// and SystemType is required; the rest fall back to the defaults given here: empty
		/// strings, false or 0.
		/// </summary>
		internal TypeElement()
		{
			_propName = new ConfigurationProperty("Name", typeof(string), "", ConfigurationPropertyOptions.IsKey);
			_propExtensions = new ConfigurationProperty("Extensions", typeof(string), "", ConfigurationPropertyOptions.None);
			_propIgnoreMusicTags = new ConfigurationProperty("IgnoreMusicTags", typeof(bool), false, ConfigurationPropertyOptions.None);
			_propMatchDirectories = new ConfigurationProperty("MatchDirectories", typeof(bool), false, ConfigurationPropertyOptions.None);
			_propSystemType = new ConfigurationProperty("SystemType", typeof(bool), false, ConfigurationPropertyOptions.IsRequired);
			_propSystemDefault = new ConfigurationProperty("SystemDefault", typeof(bool), false, ConfigurationPropertyOptions.None);
			_propMinimumFileSize = new ConfigurationProperty("MinimumFileSize", typeof(long), 0L, ConfigurationPropertyOptions.None);
			_propMaximumFileSize = new ConfigurationProperty("MaximumFileSize", typeof(long), 0L, ConfigurationPropertyOptions.None);

			_properties = new ConfigurationPropertyCollection();
			_properties.Add(_propName);
			_properties.Add(_propExtensions);
			_properties.Add(_propIgnoreMusicTags);
			_properties.Add(_propMatchDirectories);
			_properties.Add(_propSystemType);
			_properties.Add(_propSystemDefault);
			_properties.Add(_propMinimumFileSize);
			_properties.Add(_propMaximumFileSize);
		}

		/// <summary>
		/// Overwrites every setting, the key Name included, with the values of copy; a null copy
		/// throws when its first property is read.
		/// </summary>
		internal void Copy(TypeElement copy)
		{
			Name = copy.Name;
			Extensions = copy.Extensions;
			IgnoreMusicTags = copy.IgnoreMusicTags;
			MatchDirectories = copy.MatchDirectories;
			SystemType = copy.SystemType;
			SystemDefault = copy.SystemDefault;
			MinimumFileSize = copy.MinimumFileSize;
			MaximumFileSize = copy.MaximumFileSize;

		}

		/// <summary>
		/// Identifies this element within its collection.
		/// </summary>
		[ConfigurationProperty("Name", IsKey = true)]
		public String Name
		{
			get
			{
				return (string)base[_propName];
			}
			set
			{
				base[_propName] = value;
			}
		}

		[ConfigurationProperty("Extensions")]
		public String Extensions
		{
			get
			{
				return (string)base[_propExtensions];
			}
			set
			{
				base[_propExtensions] = value;
			}
		}

		[ConfigurationProperty("IgnoreMusicTags")]
		public bool IgnoreMusicTags
		{
			get
			{
				return (bool)base[_propIgnoreMusicTags];
			}
			set
			{
				base[_propIgnoreMusicTags] = value;
			}
		}

		[ConfigurationProperty("MatchDirectories")]
		public bool MatchDirectories
		{
			get
			{
				return (bool)base[_propMatchDirectories];
			}
			set
			{
				base[_propMatchDirectories] = value;
			}
		}

		[ConfigurationProperty("SystemType", IsRequired = true)]
		public bool SystemType
		{
			get
			{
				return (bool)base[_propSystemType];
			}
			set
			{
				base[_propSystemType] = value;
			}
		}

		[ConfigurationProperty("SystemDefault", IsRequired = false)]
		public bool SystemDefault
		{
			get
			{
				return (bool)base[_propSystemDefault];
			}
			set
			{
				base[_propSystemDefault] = value;
			}
		}

		/// <summary>
		/// Read by NoDupeDir as kilobytes and multiplied by 1024; 0, the default, means no lower
		/// bound.
		/// </summary>
		[ConfigurationProperty("MinimumFileSize", IsRequired = false)]
		public long MinimumFileSize
		{
			get
			{
				return (long)base[_propMinimumFileSize];
			}
			set
			{
				base[_propMinimumFileSize] = value;
			}
		}

		/// <summary>
		/// Also in kilobytes; 0 or less means no upper bound when a directory is scanned.
		/// </summary>
		[ConfigurationProperty("MaximumFileSize", IsRequired = false)]
		public long MaximumFileSize
		{
			get
			{
				return (long)base[_propMaximumFileSize];
			}
			set
			{
				base[_propMaximumFileSize] = value;
			}
		}

		protected override ConfigurationPropertyCollection Properties
		{
			get
			{
				return _properties;
			}
		}
	}
}
