/*
 * Marker attribute for fields only, with no settings of its own.
 */
using System;
using UnityEngine;

namespace MELDENEX
{
    [AttributeUsage(AttributeTargets.Field)]
    public class UnitVectorAttribute : PropertyAttribute
    {
        public UnitVectorAttribute()
        {
        }
    }
}
