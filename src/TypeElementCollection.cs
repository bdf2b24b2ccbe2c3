/*
 * Holds TypeElement entries from a .NET configuration section as an add/remove/clear map keyed by
 * each element's Name. The configuration system builds new entries through CreateNewElement and
 * identifies them through GetElementKey. Lookups by position and by name, and every add and
 * remove, go through the base collection's Base helpers.
 */
using System.Configuration;

namespace NoDupe
{
    [ConfigurationCollection(typeof(TypeElement), CollectionType =
   ConfigurationElementCollectionType.AddRemoveClearMap)]
    public class TypeElementCollection : ConfigurationElementCollection
    {
        static readonly ConfigurationPropertyCollection _properties;

        public TypeElement this[int index]
        {
            get
            {
                return (TypeElement)BaseGet(index);
            }
            set
            {
                // The old entry is removed first so the new element takes its place rather than
                // pushing the old one to index+1.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        static TypeElementCollection()
        {
            // The collection declares no attributes of its own, so this property set stays empty.
            _properties = new ConfigurationPropertyCollection();
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.AddRemoveClearMap; }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }

        public new TypeElement this[string name]
        {
            get
            {
                return (TypeElement)BaseGet(name);
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new TypeElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Any other element type falls back to one shared key.
            TypeElement queryElement = element as TypeElement;

            if (queryElement != null)
            {
                return queryElement.Name;
            }
            return "";
        }

        public void Add(TypeElement element)
        {
            BaseAdd(element, true);
        }


        /// <summary>
        /// Builds the entry from a name and returns it so callers can set further properties.
        /// </summary>
        public TypeElement Add(string newName, bool isSystemType=false)
        {
            TypeElement newElement = new TypeElement() { Name = newName, SystemType=isSystemType };
            BaseAdd(newElement, true);

            return newElement;
        }

        public void Remove(TypeElement element)
        {
            // The element's position is looked up first, then that slot is removed.
            BaseRemoveAt(BaseIndexOf(element));
        }

        public void Remove(object key)
        {
            BaseRemove(key);
        }
    }
}
