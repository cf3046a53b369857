/*
 * An attribute that can mark any target with a colour, given as a KnownColor and turned into a
 * Color once when the attribute is built.
 */
#region Using Directives

using System;
using System.Drawing;

#endregion

namespace org.torletix.controls.annotation
{

    [AttributeUsage(AttributeTargets.All)]
    public class ColorAttribute : Attribute
    {

        #region Fields (1)

        private Color _color;

        #endregion Fields

        #region Constructors (1)

        public ColorAttribute(KnownColor color)
        {
            this._color = Color.FromKnownColor(color);
        }

        #endregion Constructors

        #region Properties (1)

        public Color Color
        {
            get { return this._color; }
        }

        #endregion Properties
    }
}
