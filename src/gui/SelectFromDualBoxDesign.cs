/*
 * Stores a title, a visibility flag and an integer limit given to the constructor, and returns
 * each one unchanged through its own method.
 */
namespace org.torletix.controls.gui
{
    public class SelectFromDualBoxDesign
    {
        readonly string _title;
        readonly bool _ButtonShowIsVisible;
        readonly int _MaxSizeRight;

        /// <summary>
        /// No checks are made, so a null title or a negative limit is kept and returned as given.
        /// </summary>
        public SelectFromDualBoxDesign(string title, bool ButtonShowIsVisible, int MaxSizeRight)
        {
            _title = title;
            _ButtonShowIsVisible = ButtonShowIsVisible;
            _MaxSizeRight = MaxSizeRight;
        }

        public string Title()
        {
            return _title;
        }
        public bool ButtonShowIsVisible()
        {
            return _ButtonShowIsVisible;
        }
        public int MaxSizeRight()
        {
            return _MaxSizeRight;
        }
    }
}
