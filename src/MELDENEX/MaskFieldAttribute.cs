/*
 * Marker attribute for serialized fields; it carries no settings of its own.
 */
using UnityEngine;

namespace MELDENEX
{
    public class MaskFieldAttribute : PropertyAttribute
    {
        public MaskFieldAttribute()
        {
        }
    }
}
