/*
 * Replaces the native drop-down of a ComboBox with a CheckedListBox hosted in a ToolStripDropDown
 * shown just below the box. Opening the combo closes the native list on the next message and shows
 * the checked list, which Sincroniza rebuilds from Items whenever they differ, keeping the marks
 * of items still present. Each check change rewrites Text as the checked items in list order
 * joined by ValueSeparator. Key presses are swallowed, so the text comes only from the checks.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020.CheckComboBox
{
    // ComboBox cujos Items se escolhem com caixas de verificação numa lista própria;
    // os designers põem DropDownHeight = 1 para esconder a lista nativa.
    // O texto mostra os itens marcados separados por ValueSeparator.
    public class CheckedComboBox : ComboBox
    {
        /// <summary>
        /// Mirror of Items, brought up to date only when Sincroniza runs, not on each change to
        /// Items.
        /// </summary>
        private readonly CheckedListBox lista = new CheckedListBox();
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown();

        public CheckedComboBox()
        {
            lista.BorderStyle = BorderStyle.None;
            lista.IntegralHeight = false;
            lista.ItemCheck += lista_ItemCheck;
            // Clicking outside moves focus away from the list, which closes the popup.
            lista.LostFocus += (s, e) => dropDown.Close();

            dropDown.Padding = Padding.Empty;
            // AutoSize is off so the size set in MostraLista is kept.
            dropDown.Items.Add(new ToolStripControlHost(lista) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty });
        }

        public bool CheckOnClick
        {
            get { return lista.CheckOnClick; }
            set { lista.CheckOnClick = value; }
        }

        public string ValueSeparator { get; set; } = ", ";

        public CheckedListBox.CheckedItemCollection CheckedItems
        {
            get
            {
                Sincroniza();
                return lista.CheckedItems;
            }
        }

        public void SetItemChecked(int index, bool value)
        {
            Sincroniza();
            lista.SetItemChecked(index, value);
        }

        // Os itens são acrescentados aos Items do ComboBox: a lista acompanha-os, mantendo as marcas.
        private void Sincroniza()
        {
            // Compares references: rows are rebuilt only when the count differs or some position
            // holds a different object.
            if (lista.Items.Count == Items.Count && Enumerable.Range(0, Items.Count).All(i => lista.Items[i] == Items[i]))
                return;

            var marcados = lista.CheckedItems.Cast<object>().ToList();
            lista.Items.Clear();
            foreach (var item in Items)
                lista.Items.Add(item, marcados.Contains(item));
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            // Deferred so it runs after the base drop-down handling, letting MostraLista close the
            // native list that has just opened.
            BeginInvoke(new Action(MostraLista));
        }

        private void MostraLista()
        {
            DroppedDown = false;
            Sincroniza();
            // Font is copied before ItemHeight is read, so the row height matches the combo's
            // font.
            lista.Font = Font;
            // Between 1 and 12 rows: 20 items with ItemHeight 13 give 12*13+4 = 160 pixels, and an
            // empty list gives 1*13+4 = 17.
            var altura = Math.Min(Math.Max(Items.Count, 1), 12) * lista.ItemHeight + 4;
            dropDown.Items[0].Size = new System.Drawing.Size(Width, altura);
            dropDown.Show(this, 0, Height);
            lista.Focus();
        }

        private void lista_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the state changes, so the new set is built by hand: with
            // {0,2} checked and item 1 being checked, the text lists items 0, 1 and 2.
            var marcados = lista.CheckedIndices.Cast<int>().Where(i => i != e.Index).ToList();
            if (e.NewValue == CheckState.Checked)
                marcados.Add(e.Index);

            Text = string.Join(ValueSeparator, marcados.OrderBy(i => i).Select(i => GetItemText(lista.Items[i])));
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                dropDown.Dispose();
            base.Dispose(disposing);
        }
    }
}
