/*
 * Finds loader classes by reflection, creates one instance of each and indexes it by the item type
 * it loads. This happens when service initialisation completes. GetLoader returns null before
 * then, and for any item type with no loader.
 */
using System;
using System.Collections.Generic;

namespace CoreFramework
{
    /// <summary>
    /// The metadata loaders by item type: one of each loader class in the game, made and started
    /// once the services are initialised.
    /// </summary>
    public sealed class MetadataService : Service
    {
        private readonly Dictionary<Type, IMetadataLoader> m_loaders = new Dictionary<Type, IMetadataLoader>();

        public override void OnCompleteInitialisation()
        {
            foreach (Type type in typeof(MetadataService).Assembly.GetTypes())
            {
                // Only concrete, closed types of this assembly are considered. Each needs a public
                // parameterless constructor, or CreateInstance throws.
                Type itemType = type.IsAbstract || type.ContainsGenericParameters ? null : GetItemType(type);
                if (itemType != null)
                {
                    IMetadataLoader loader = (IMetadataLoader)Activator.CreateInstance(type);
                    // If two loaders share an item type, both initialise, but the later one found
                    // replaces the earlier in the map.
                    m_loaders[itemType] = loader;
                    loader.Initialise();
                }
            }
        }

        public MetadataLoader<T> GetLoader<T>() where T : class, IMetaDataSerializable, new()
        {
            IMetadataLoader loader;
            m_loaders.TryGetValue(typeof(T), out loader);

            return loader as MetadataLoader<T>;
        }

        private static Type GetItemType(Type type)
        {
            for (Type baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(MetadataLoader<>))
                {
                    // For class ShopLoader : MetadataLoader<ShopItem>, the walk up the bases stops
                    // here and returns ShopItem.
                    return baseType.GetGenericArguments()[0];
                }
            }

            return null;
        }
    }
}
