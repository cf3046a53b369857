/*
 * Defines a selectable key and description pair for lists, in a string-keyed version that sorts by
 * key and a generic-keyed version. ToString returns the description, so list controls display it.
 */
using System;

namespace org.torletix.controls.structures
{
    [Serializable]
    public class ListItem : IListItem, IComparable
    {
        public string Key { get; set; }
        public string Description { get; set; }
        public bool IsSelected { get; set; }

        public ListItem() : this("", "", false)
        {
        }

        /// <summary>
        /// The "&lt;missing&gt;" default means no description was given, and the key is shown
        /// instead; an explicit empty description stays empty.
        /// </summary>
        public ListItem(string key, string description = "<missing>", bool isSelected = false)
        {
            Key = key;
            Description = description == "<missing>" ? key : description;
            IsSelected = isSelected;
        }

        public override string ToString()
        {
            return Description;
        }

        public int CompareTo(object obj)
        {
            // Compares keys ordinally; obj must be a ListItem, otherwise the cast throws.
            return string.Compare(Key, ((ListItem) obj).Key, StringComparison.Ordinal);
        }

    }
    [Serializable]
    public class ListItem<K>
    {
        public K Key { get; set; }
        public string Description { get; set; }
        public bool IsSelected { get; set; }

        public ListItem(K key, string description = "<missing>", bool isSelected = false)
        {
            Key = key;
            // Concatenating with an empty string turns the key into text, which gives an empty
            // description for a null key.
            Description = (description == "<missing>") ? "" + key : description;
            IsSelected = isSelected;
        }
        public override string ToString()
        {
            return Description;
        }
    }
}
