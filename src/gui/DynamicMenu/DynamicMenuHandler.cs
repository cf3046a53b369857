/*
 * Builds menu entries at runtime from active special-analysis records and runs their scripts when
 * an entry is clicked. AddMenus loads the records allowed for this application, domain,
 * remuneration domain, database and user. AddMenu then places each record under its bar-separated
 * menu path, and ObtainMenu creates any parent menus that are missing. Clicking an entry fills in
 * the year tokens and asks for any other placeholder values in a QueryParameter dialog. It then
 * raises FetchData on a worker thread so a subscriber can load a DataTable, and exports or shows
 * that result. RemoveDynamicMenus undoes AddMenus by dropping items tagged with a SpecialAnalysis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using org.torletix.controls.Data;
using org.torletix.controls.helper;
using org.torletix.controls.util;

namespace org.torletix.controls.gui.DynamicMenu
{
    public class DynamicMenuHandler
    {
        /// <summary>
        /// Shared instance, created lazily by Instance and also by AddMenus when it is still null.
        /// </summary>
        private static DynamicMenuHandler _instance;


        /// <summary>
        /// Raised once per menu click, on a thread-pool thread, with a FetchEventArgs holding the
        /// finished statement. The subscriber must set DataTable, and may set Action, before it
        /// returns, because the result is read as soon as the handler finishes.
        /// </summary>
        public event EventHandler FetchData;

        /// <summary>
        /// initialize singleton instance
        /// </summary>
        private DynamicMenuHandler()
        {
        }

        public static DynamicMenuHandler Instance
        {
            get { return _instance ?? (_instance = new DynamicMenuHandler()); }
        }

        /// <summary>
        /// removeDynamicMenus for one menustrip
        /// </summary>
        /// <param name="mnuParent"></param>
        public void RemoveDynamicMenus(MenuStrip mnuParent)
        {
            // Walks backwards so that RemoveAt does not shift items still to be visited. Dynamic
            // items are found by their SpecialAnalysis tag. Parent menus created by ObtainMenu
            // carry an empty SpecialAnalysis, so they are removed together with their children.
            for (var i = mnuParent.Items.Count - 1; i >= 0; i--)
            {
                var item = mnuParent.Items[i] as ToolStripMenuItem;
                if (item != null)
                {
                    if (item.Tag is SpecialAnalysis)
                    {
                        mnuParent.Items.RemoveAt(i);
                    }
                    else
                    {
                        // A static item may still hold dynamic children, so its drop-down list is
                        // searched too.
                        RemoveDynamicMenus(item);
                    }
                }
            }
        }

        /// <summary>
        /// Same backward walk as the MenuStrip overload, applied to one item's drop-down list.
        /// </summary>
        private void RemoveDynamicMenus(ToolStripMenuItem mnuParent)
        {
            for (var i = mnuParent.DropDownItems.Count - 1; i >= 0; i--)
            {
                var item = mnuParent.DropDownItems[i] as ToolStripMenuItem;
                if (item != null)
                {
                    if (item.Tag is SpecialAnalysis)
                    {
                        mnuParent.DropDownItems.RemoveAt(i);
                    }
                    else
                    {
                        RemoveDynamicMenus(item);
                    }
                }
            }
        }

        /// <summary>
        /// addDynamicMenus for one menustrip
        /// </summary>
        /// <param name="mnuParent"></param>
        public void AddMenus(MenuStrip mnuParent, string remunerationDomain = "", string dbName = "")
        {
            if (_instance == null)
            {
                _instance = new DynamicMenuHandler();
            }

            var domainId = Helper.NetDomainId();
            // An empty or unknown dbName yields dbId 0, which switches the database filter below
            // off.
            var db = CommonData.LocalContext().Databases.SingleOrDefault(d => d.Name == dbName);
            var dbId = db == null ? 0 : db.Id;
            // These filters run in the query; the read-access check runs afterwards, in memory, on
            // the materialized list. A record passes each domain check when its field is empty or
            // equals the current value.
            var specialAnalyses =
                CommonData.LocalContext()
                          .SpecialAnalyses.Where(m => m.IsActive)
                          .Where(
                              m =>
                              m.AccessKey.TorletixApplication.Name ==
                              Application.ProductName)
                          .Where(m => m.Domain == "" || m.Domain == domainId)
                          .Where(m => m.RemunerationDomain == "" || m.RemunerationDomain == remunerationDomain)
                          .Where(m => dbName == "" || dbId == 0 || m.AccessKey.MapDatabasesSpecialanalysises.Any(d => d.DatabaseId == dbId))
                          .ToList()
                          .AsEnumerable().Where(m => AccessControl.GrantReadAccess(m.AccessKey.Name, false)).ToList();
            foreach (var item in specialAnalyses)
            {
                // Keys without a bar get the default parent "Abfragen", so every key has at least
                // one parent segment. The sort below and AddMenu rely on this, since Substring
                // with a LastIndexOf result of -1 would fail.
                if (!item.AccessKey.Name.Contains("|"))
                {
                    item.AccessKey.Name = "Abfragen|" + item.AccessKey.Name;
                }
            }

            // Order is: deepest paths first, then by parent path, then by Sequence, then by the
            // leaf part (which still includes the bar). For example, "Abfragen|Personal|Liste"
            // (three segments) is added before "Abfragen|Umsatz" (two).
            foreach (var specialAnalysis in
                specialAnalyses
                .AsEnumerable()
                .OrderByDescending(m => m.AccessKey.Name.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries).Length)
                .ThenBy(m => m.AccessKey.Name.Substring(0, m.AccessKey.Name.LastIndexOf("|")))
                .ThenBy(m => m.Sequence)
                .ThenBy(m => m.AccessKey.Name.Substring(m.AccessKey.Name.LastIndexOf("|"))))
            {
                AddMenu(mnuParent, specialAnalysis);
            }
        }

        private void AddMenu(MenuStrip mnuParent, SpecialAnalysis specialAnalysis)
        {
            var completeKey = specialAnalysis.AccessKey.Name;
            var lastBar = completeKey.LastIndexOf("|");
            var menuName = completeKey.Substring(lastBar + 1);
            // Example: "Abfragen|Personal|Liste" gives menuName "Liste" and menuKey
            // "Abfragen|Personal", so the item goes under the top-level "Abfragen" and its
            // "Personal" submenu, each created if missing.
            var menuKey = completeKey.Substring(0, lastBar);

            var mainMenu = new ToolStripMenuItem();
            mainMenu.Name = specialAnalysis.AccessKey.Name;
            mainMenu.ToolTipText = specialAnalysis.AccessKey.Description;
            mainMenu.Text = menuName;
            mainMenu.Click += SpecialAnalysisClick;
            // The tag marks the item for RemoveDynamicMenus and supplies the script to
            // SpecialAnalysisClick.
            mainMenu.Tag = specialAnalysis;

            var parts = menuKey.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            var menu = ObtainMenu(mnuParent.Items, parts[0]);
            for (var i = 1; i < parts.Length; ++i)
            {
                menu = ObtainMenu(menu.DropDownItems, parts[i]);
            }
            menu.DropDownItems.Add(mainMenu);
        }

        /// <summary>
        /// Returns the first menu item whose Text equals name, so entries that share a path segment
        /// share one parent; otherwise it creates one.
        /// </summary>
        private ToolStripMenuItem ObtainMenu(ToolStripItemCollection items, string name)
        {
            foreach (var item in items)
            {
                if (item is ToolStripMenuItem)
                {
                    var menu = (ToolStripMenuItem)item;
                    if (menu.Text == name)
                    {
                        return menu;
                    }
                }
            }
            var result = new ToolStripMenuItem(name);
            // An empty SpecialAnalysis tag marks this generated parent as dynamic, so
            // RemoveDynamicMenus deletes it.
            result.Tag = new SpecialAnalysis();
            // A trailing help menu ("?" or "Hilfe") is kept last by inserting before it.
            if ((items.Count > 0) && ((items[items.Count - 1].Text == "?") || (items[items.Count - 1].Text == "Hilfe")))
            {
                items.Insert(items.Count - 1, result);
            }
            else
            {
                items.Add(result);
            }
            return result;
        }

        private async void SpecialAnalysisClick(object sender, EventArgs e)
        {
            var menuItem = (ToolStripMenuItem)sender;
            // Disabled while running so the same entry cannot start a second fetch; the cancel
            // return and the end of the method both re-enable it.
            menuItem.Enabled = false;
            try
            {
                var specialAnalysis = (SpecialAnalysis)menuItem.Tag;
                var statement = specialAnalysis.Script;
                // Year tokens are replaced first, so ObtainParameterKeys does not offer them as
                // parameters; for a current year Y, {year-1} becomes Y-1.
                statement = statement.Replace("{year}", "" + DateTime.Now.Year);
                statement = statement.Replace("{year-1}", "" + (DateTime.Now.Year - 1));
                statement = statement.Replace("{year-2}", "" + (DateTime.Now.Year - 2));
                // Any other {…} token becomes a parameter key. A missing closing brace or an empty
                // key throws, which ends in the message box below.
                var keys = ObtainParameterKeys(statement);
                var isDirectExportExcel = false;
                var isDirectExportCsv = false;
                var withDecimals = false;
                // The dialog is shown when there are parameters or when export choices must be
                // offered.
                if (keys.Count > 0 || specialAnalysis.IsExportable)
                {
                    var queryParam = new QueryParameter(keys, specialAnalysis.IsExportable);
                    if (queryParam.ShowDialog() == DialogResult.OK)
                    {
                        foreach (var parameter in queryParam.ParameterMap)
                        {
                            var key = parameter.Key;
                            // Quotes typed by the user are stripped, and each comma-separated
                            // value is trimmed and quoted: input "a, b" becomes 'a', 'b', and
                            // empty input becomes ''. The key is the full placeholder text,
                            // including any ";default" part, so Replace matches it exactly.
                            var values = parameter.Value.Replace("'", "").Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            var value = "''";
                            if (values.Length > 0)
                            {
                                value = values.Aggregate("", (a, c) => a + (a == "" ? "" : ", ") + "'" + c.Trim() + "'");
                            }
                            statement = statement.Replace("{" + key + "}", value);
                        }
                        isDirectExportExcel = queryParam.IsDirectExportExcel;
                        withDecimals = queryParam.WithDecimals;
                        isDirectExportCsv = queryParam.IsDirectExportCsv;
                    }
                    else
                    {
                        menuItem.Enabled = true;
                        return;
                    }
                }
                var eventArgs = new FetchEventArgs(statement);
                // The subscriber runs off the UI thread. The await then resumes on the captured
                // WinForms context, where the forms below are created.
                await Task.Run(() =>
                    {
                        var eh = FetchData;
                        if (eh != null)
                        {
                            eh(this, eventArgs);
                        }
                    });
                // Without the dialog all three flags stay false, so the result is shown in a
                // search form.
                if (isDirectExportExcel)
                {
                    var excelExporter = new ExcelExporter { ShowDecimals = withDecimals };
                    excelExporter.ExportDataTable(eventArgs.DataTable);
                }
                else if (isDirectExportCsv)
                {
                    var csvExporter = new CsvExporter();
                    csvExporter.Export(eventArgs.DataTable);
                }
                else
                {
                    var search = new FrmSearch();
                    search.Text = menuItem.Text;
                    search.DataSource = eventArgs.DataTable;
                    if (eventArgs.Action != null)
                    {
                        search.CellDoubleClick += eventArgs.Action;
                        // The double-click handler supplied by the subscriber is detached when the
                        // form closes.
                        search.FormClosing += (s, a) => { search.CellDoubleClick -= eventArgs.Action; };
                    }
                    search.AllowExcelExport = specialAnalysis.IsExportable;
                    search.Show();
                }
            }
            catch (Exception ex)
            {
                // A failing script or fetch is shown, and the item is enabled again below.
                MessageBox.Show(ex.FullMessage());
            }
            menuItem.Enabled = true;
        }

        /// <summary>
        /// Returns placeholder contents in order of appearance, duplicates included; each key runs
        /// to the first closing brace after its opening brace. For example, "a {x;1} b {y}" gives
        /// "x;1" and "y".
        /// </summary>
        private List<string> ObtainParameterKeys(string script)
        {
            var result = new List<string>();
            const string tagStart = "{";
            const string tagEnd = "}";
            var pos = 0;
            int startPos;
            while ((startPos = script.IndexOf(tagStart, pos)) >= 0)
            {
                var endPos = script.IndexOf(tagEnd, startPos);
                // IndexOf returns -1 when no closing brace follows, and this check turns that into
                // an exception.
                if (endPos <= startPos)
                {
                    throw new ArgumentException("end tag must be after start tag");
                }
                var parameterKey = script.Substring(startPos + 1, endPos - startPos - 1);
                if (String.IsNullOrWhiteSpace(parameterKey))
                {
                    throw new ArgumentException("var must not be empty");
                }
                result.Add(parameterKey);
                pos = endPos + 1;
            }
            return result;
        }
    }
}
