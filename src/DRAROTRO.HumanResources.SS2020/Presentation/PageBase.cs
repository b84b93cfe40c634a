/*
 * Base for wizard pages that share one context. By default a page allows moving on, shows itself
 * when asked, and uses its control name as header text.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020.Pages
{
    public class PageBase : UserControl
    {
        protected Context _context;

        public PageBase(Context context)
        {
            _context = context;
        }

        public virtual bool CanGoNext()
        {
            return true;
        }

        public virtual void ShowPage()
        {
            Show();
        }
        public virtual string TopText()
        {
            return Name;
        }
    }
}
