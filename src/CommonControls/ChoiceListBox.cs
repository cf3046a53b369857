using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace org.torletix.controls.CommonControls
{
    /// <summary>
    /// control that shows a list of suggestions for entries in a list box, that is controled by a 
    /// textbox. The suggestions are depending on the substring of the textbox and automaticly actualized
    /// </summary>
    public partial class ChoiceListBox : UserControl
    {
        /// <summary>
        ///  Func transfering a filter for the choice list and returning a string-array of the fitting elements of this list.
        /// </summary>
        /// <param name="Filter">The Filter for the element-list. Normally the substring that was typed into the textbox</param>
        /// <returns> Sting array in the original order of the element-List, including elements that fit the filter </returns>
        public delegate IEnumerable<string> GetChoice(string Filter);
        
        /// <summary>
        /// Delegate for a function that obtains the selection of one of the items of the chosen element list
        /// as a string.
        /// </summary>
        /// <param name="selectionstring">The actual text-string of the textbox</param>
        public delegate void SelectionDone(string selectionstring);
       
        /// <summary>
        /// Last result of getAuswahl. It is bound to the list box and counted to decide the height.
        /// </summary>
        IEnumerable<string> Auswahl;
        /// <summary>
        /// Text shorter than this does not query the choice function. With the default of 3, "ab"
        /// leaves the list as it was and "abc" queries it.
        /// </summary>
        public int MinimumCharLength = 3;
        /// <summary>
        /// Number of rows shown. Longer lists keep this height and scroll.
        /// </summary>
        public int MaxElements = 7;
        /// <summary>
        /// if set true the Carret is moved to the end of the string selected
        /// </summary>
        public bool JumpToEnd = true;
        /// <summary> With the delimiter defined here, only the part of the option in front of it is put into the textbox
        /// when the selection is made by key.
        /// </summary>
        public char DelimiterSymbol = '\u00A0';
        /// <summary>
        /// Observed text box. Its KeyDown and TextChanged events drive this control, and its form
        /// hosts it.
        /// </summary>
        TextBoxBase _sourcecontrol;
        /// <summary> 
        /// If this Index is not set on 0, only what precedes the delimiter in the list item text is put into the text box. 
        /// </summary>
        public int PositionOfValue;
        /// <summary> Keyboard key defined to get the aktual selection into the string
        /// </summary>
        public Keys keytochoose = Keys.F3;
        /// <summary> Keyboard key defined to clear the textbox 
        /// </summary>
        public Keys keytoclear = Keys.F2;
        /// <summary> Wheter box is activated 
        /// </summary>
        public bool enabled = true;
        /// <summary> Function to call  (to be defined)
        /// </summary>
        public GetChoice getAuswahl;
        /// <summary> Function to call once a Selection is obtained 
        /// </summary>
        public SelectionDone selectionDone;
        /// <summary>
        /// Interval after which the selection works (if no click or keypress)
        /// </summary>
        public int SelectionBoxInterval = 2000;

        /// <summary>
        /// Obtains the Choice from a filter and a choice-delegate (C#-function)
        /// </summary>
        /// <param name="Filter">The Filter for the selection. Here A substring of the observed text</param>
        public void ObtainChoice(string Filter)
        {           
            // getAuswahl must be set. Each call replaces the previous result.
            Auswahl = getAuswahl(Filter);
        }


        private void TextChangedReaction(object sender, EventArgs e)
        {

            if (!enabled) {
                return;
            }
            // Text below the minimum length neither hides nor refreshes the list.
            string controlText= _sourcecontrol.Text;    
            if (controlText.Length >= MinimumCharLength)
                {

                    UpdateSelection(controlText);
            }
        }

        /// <summary>
        /// KeyDown runs before the text box applies the key. Backspace is therefore handled by
        /// working out the text as it will be after the deletion.
        /// </summary>
        private void KeyDownReaction(object sender, KeyEventArgs e)
        {
            if (!enabled) {return;}
            //definierte Sonderbehandlung für Rückwärtstaste im Beobachteten Textfeld
            if (e.KeyCode == Keys.Back)
                {
                if (_sourcecontrol.Text.Length > 0)
                {
                    // For example "abcd" becomes "abc", which still has 3 characters, so the list
                    // refreshes. "abc" becomes "ab", so the list hides.
                    string newstring =
                        _sourcecontrol.Text.Substring(0, _sourcecontrol.Text.Length - 1);
                    if (newstring.Length >= MinimumCharLength)
                    {
                     
                        UpdateSelection(newstring);
                        return;
                    }
                }
                Visible = false;
            }
     
                if (e.KeyCode == keytoclear)
                {
                    // The clear key empties the text box and hides the list.
                    _sourcecontrol.Text = "";
                    Visible = false;
                    return;
                }
            if (e.KeyCode == Keys.Down)
                {
                // Down stops at the last item. The key still restarts the hide countdown, so the
                // list stays open while the user moves through it.
                if (lsbSelection.SelectedIndex < lsbSelection.Items.Count - 1)
                {
                    lsbSelection.SelectedIndex++;
                }
                ResetTimer(tiMakeInvisible);
                return;
            }

            if (e.KeyCode == Keys.Up)
                {
                if (lsbSelection.SelectedIndex > 0)
                {
                    // Up stops at the first item and also restarts the countdown.
                    lsbSelection.SelectedIndex--;
                }
                _sourcecontrol.Select(_sourcecontrol.Text.Length, 0);
                ResetTimer(tiMakeInvisible);
                return;
            }

            // The choose key only takes an item while the list is shown and has one selected.
            if (e.KeyCode == keytochoose && Visible && lsbSelection.SelectedItem != null)
            {

                string d = _sourcecontrol.Text = lsbSelection.GetItemText(lsbSelection.SelectedItem);
                _sourcecontrol.Text =
                    d.Contains(DelimiterSymbol) ? d.Substring(0, d.IndexOf(DelimiterSymbol)) : d;
                // The callback receives the shortened text. It is called only when it is set.
                selectionDone?.Invoke(_sourcecontrol.Text);
                _sourcecontrol.Select(JumpToEnd==true
                    ?_sourcecontrol.Text.Length
                    :0, 0);
                Visible = false;
                tiMakeInvisible.Enabled = false;
            }
        }


        /// <summary>
        /// Base Initialisation to reduce code duplication over the various constructors
        /// </summary>
        /// <param name="observedText">The TextBox to obtain the filter from, and link the Choicebox to</param>
        /// <param name="Choicefunc">A Choice function (delegate)</param>
        private void basicInitialisation(TextBoxBase observedText, GetChoice Choicefunc)
        {
            // InitializeComponent has to run first, because it creates the timer and the list box
            // used below.
            InitializeComponent();
            _sourcecontrol = observedText;
            _sourcecontrol.KeyDown +=
                new KeyEventHandler(KeyDownReaction);
            _sourcecontrol.TextChanged +=
                new EventHandler(TextChangedReaction);
            // The interval is copied here and again on every restart of the countdown, so a later
            // change of SelectionBoxInterval reaches the timer.
            tiMakeInvisible.Interval = SelectionBoxInterval;
            getAuswahl = Choicefunc;
        }
        /// <summary>
        /// constructor that uses a function to give back the selection
        /// </summary>
        public ChoiceListBox(TextBoxBase observedText, GetChoice Choicefunc)
        {
            basicInitialisation(observedText, Choicefunc);
            // Starts hidden. It is only added to the form on the first UpdateSelection.
            Visible = false;
        }

        /// <summary>
        /// constructor that uses a function to give back the selection an activates a selectionfunction 
        /// towards the end of a selection Event, that gets the text here (for other functions or statemetns to preserve
        /// the information)
        /// </summary>
        public ChoiceListBox(TextBoxBase observedText, GetChoice Choicefunc, SelectionDone selectionfunc)
        {
            basicInitialisation(observedText, Choicefunc);
            selectionDone = selectionfunc;
            Visible = false;
        }

       


        /// <summary>
        /// Copies the text box's colours and font, then places itself under the text box and
        /// matches its width, using the form's client coordinates.
        /// </summary>
        private void ChoiceListBox_Paint(object sender, PaintEventArgs e)
        {
            //Anpassung der ChoiceList-Parameter an die des SourceControl
            lsbSelection.BackColor = _sourcecontrol.BackColor;
            lsbSelection.Font = _sourcecontrol.Font;
            lsbSelection.ForeColor = _sourcecontrol.ForeColor;

            //Bestimmung der Abmaße des Programmfensters, wichtig für die positionierung

            int formFrameThickness, formBottomThickness;
            // For example, a form 816 wide with a client width of 800 gives a frame of 8. A height
            // of 639 with a client height of 600 leaves 39, and 39 - 8 gives 31 for the top edge.
            formFrameThickness = (_sourcecontrol.FindForm().Width -
                      _sourcecontrol.FindForm().ClientRectangle.Width) / 2;
            formBottomThickness = _sourcecontrol.FindForm().Height -
                              _sourcecontrol.FindForm().ClientRectangle.Height -
                              formFrameThickness;

            Top = _sourcecontrol.PointToScreen(Point.Empty).Y +
                _sourcecontrol.Height -
                _sourcecontrol.FindForm().Top -
                formBottomThickness;
            Left = _sourcecontrol.PointToScreen(Point.Empty).X - _sourcecontrol.FindForm().Left -
                       formFrameThickness;
            Width = _sourcecontrol.Width;

        }

        private void ResetTimer(Timer timer)
        {
            // Stop followed by Start restarts the countdown from the full interval.
            timer.Stop();
            timer.Interval = SelectionBoxInterval;
            timer.Start();
        }

       /// <summary>
       /// private void that makes the height of the Choice List box fit the amount of selection elements
       /// </summary>
        private void UpdateHeight()
        {
            //Wenn der Filter einen Nicht-leeren String liefert, soll die Auswahlliste sichtbar sein, ansonsten nicht

            if (Auswahl.Count() > 0)
            {   Visible =  true;
                // Each refresh that has results restarts the countdown. The list closes one timer
                // interval after the last refresh or arrow key.
                ResetTimer(tiMakeInvisible);
                tiMakeInvisible.Enabled = true;
                BringToFront();
                if (lsbSelection.Items.Count > MaxElements)
                {
                    
                    // For example, with ItemHeight 13 and MaxElements 7, ten items give 13*7+4 =
                    // 95 for the list and 99 for the control. Three items give 43 and 47.
                    lsbSelection.Height = (lsbSelection.ItemHeight * MaxElements + 4);
                    Height = lsbSelection.Height + 4;
                }
                else
                {
                    lsbSelection.Height = (lsbSelection.ItemHeight * lsbSelection.Items.Count + 4);
                    Height = lsbSelection.Height + 4;
                }
            }
            else
            {
                // An empty result hides the list and stops the timer.
                Visible = false;
                tiMakeInvisible.Enabled = false;
            }
        }

       /// <summary>
       /// Updates the selection by obtaining a new choice-string array from a filter,
       /// updating the due listbox and brings it to front
       /// </summary>
       /// <param name="afilter"></param>
        public void UpdateSelection(string afilter)
        {
            //wichtig, dass ChoiceListBox vor der ersten Anwendung an das Eltern-Form assigned wird!
            if (Parent==null)
            {
                // On first use the control is attached to the text box's form, so the text box
                // must already be on a form.
                _sourcecontrol.FindForm().Controls.Add(this);

            }
            ObtainChoice(afilter);
               
            //Füge Auswahl zur Listbox hinzu: hier Zurücksetzen, dann Daten nachladen, dann Darstellen
            lsbSelection.DataSource = null;
            lsbSelection.DataSource = Auswahl;
            lsbSelection.Refresh();
            UpdateHeight();
               
        }

        /// <summary>
        /// reaction to the choice of one of the elements from the produced selection-list:
        /// writes it into the observed textbox, places the caret,
        /// sets the choicebox invisible and stops the timer
        /// </summary>
        private void lsbSelection_MouseClick(object sender, MouseEventArgs e)
        {
                //Bei Positions-Index 0 wird das ganze Textstück genommen
            if (PositionOfValue == 0)
            {
                // PositionOfValue only acts as a switch. Any non-zero value cuts at the first
                // DelimiterSymbol, and an item without a delimiter is kept whole. A mouse pick
                // does not call selectionDone.
                _sourcecontrol.Text = lsbSelection.GetItemText(lsbSelection.SelectedItem);
            }
            else
            {
                //Falls nicht 0 wird der Text vor dem delimiter gewählt
                string itemText = lsbSelection.GetItemText(lsbSelection.SelectedItem);
                int delimiterIndex = itemText.IndexOf(DelimiterSymbol);
                _sourcecontrol.Text = delimiterIndex >= 0 ? itemText.Substring(0, delimiterIndex) : itemText;
            }

            if (JumpToEnd == true)
            { 
                  _sourcecontrol.Select(_sourcecontrol.Text.Length,0);
            }
            else{
                _sourcecontrol.Select(0,0);
                      }
            Visible = false;
            tiMakeInvisible.Enabled = false;

        }

        private void lsbSelection_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Losing focus or leaving hides the list.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Visible = false;
        }

        private void ChoiceListBox_Leave(object sender, EventArgs e)
        {
            Visible = false;
        }

        private void tiMakeInvisible_Tick(object sender, EventArgs e)
        {
            //lasse das Choicefenster nach einer bestimmten Zeit geschlossen werden.
            // bei anderen Interaktionen wird diese Zeit von vorne begonnen

            tiMakeInvisible.Enabled = false;
            Visible = false;
        }
    }
}
