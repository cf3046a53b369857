/*
 * List entries with a key, a description and a selection flag, comparable through IComparable.
 */
using System;

namespace org.torletix.controls.structures
{
    public interface IListItem : IComparable
    {
        string Key { get; set; }
        string Description { get; set; }
        bool IsSelected { get; set; }

    }
}
