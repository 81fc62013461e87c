/*
 * Holds a menu page's subpages and tracks which one is current, marking a newly set subpage as
 * current. The count of active menu items is recomputed from the subpages on every read. The
 * layout values (multiple-menu flag, content column) are derived from that count. A page change is
 * allowed only when the current subpage, if any, allows it.
 */
using System.Collections.ObjectModel;

namespace IAStorUI.Pages.Common
{
    public class BaseMenuPage : BasePage
    {
        public Collection<BasePage> Subpages { get; set; }

        private BasePage mCurrentSubPage;
        private int mNumMenuItems;

        public BaseMenuPage()
        {
            Subpages = new Collection<BasePage>();
        }

        public BasePage CurrentSubpage
        {
            get
            {
                return mCurrentSubPage;
            }
            set
            {
                mCurrentSubPage = value;
                // Setting null clears the current subpage without touching any IsCurrent flag.
                if (mCurrentSubPage != null && !mCurrentSubPage.IsCurrent)
                {
                    mCurrentSubPage.IsCurrent = true;
                }
            }
        }

        public int MenuCount
        {
            get
            {
                // The count is rebuilt on each read, so a value written through the setter is
                // replaced; for example, three subpages with two active give 2.
                mNumMenuItems = 0;
                foreach(BasePage pg in Subpages)
                {
                    if( pg.SubmenuActive())
                    {
                        mNumMenuItems++;
                    }
                }
                return mNumMenuItems;
            }
            set 
            {
                mNumMenuItems = value;
            }
        }

        public bool MultipleMenuPage
        {
            get
            {
                if (MenuCount <= 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public int MenuPageContentColumn
        {
            get
            {
                // Zero or one active item puts content in column 0; two or more put it in column
                // 2.
                if (MenuCount <= 1)
                {
                    return 0;
                }
                else
                {
                    return 2;
                }
            }
        }

        public override bool CanChangePage()
        {
            return CanChangeSubpage();
        }

        protected bool CanChangeSubpage()
        {
            // Call the subpage as well
            if (CurrentSubpage != null)
            {
                // Having no current subpage never blocks a change.
                if (!CurrentSubpage.CanChangePage())
                {
                    return false;
                }
            }
            return true;
        }

    }
}
