using System.Configuration;

namespace MISATIX.EVDATRA.BackOffice.Common
{
    public abstract class ConfigurationElementCollection<K, V> : ConfigurationElementCollection where V : ConfigurationElement, new()
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        protected override string ElementName
        {
            get
            {
                return typeof(V).Name;
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new V();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return this.GetElementKey((V)element);
        }

        protected abstract K GetElementKey(V element);

        public void Add(V path)
        {
            this.BaseAdd(path);
        }

        public void Remove(K key)
        {
            this.BaseRemove(key);
        }

        public V this[K key]
        {
            get
            {
                return (V)this.BaseGet(key);
            }
        }

        public V this[int index]
        {
            get
            {
                return (V)this.BaseGet(index);
            }
        }
    }

    public abstract class ConfigurationElementCollection<V> : ConfigurationElementCollection<V, V> where V : ConfigurationElement, new()
    {
        protected override V GetElementKey(V element)
        {
            return element;
        }
    }
}
