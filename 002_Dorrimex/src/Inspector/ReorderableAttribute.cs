/*
 * Marks a list field to be shown as a reorderable list in the editor's inspector. It has no
 * effect on play.
 */
using System;

namespace Dorrimex.Inspector
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : System.Attribute
    {
    }
}
