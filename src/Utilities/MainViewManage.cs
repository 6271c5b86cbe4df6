/*
 * Holds a single shared MainViewManage, created on the first getInstence call and reused after
 * that. Its MainWindowObject lets other classes reach the main window, for instance as a dialog
 * owner, and it stays null until assigned.
 */
namespace AppTransUI.Utilities
{
    public class MainViewManage
    {
        private static MainViewManage _instence = null;
        public static MainViewManage getInstence()
        {
            if (_instence == null)
            {
                _instence = new MainViewManage();
                return _instence;
            }
            else
            {
                return _instence;
            }
        }

        private AppTransUI.View.AppTransView _mainWindowObject = null;
        public AppTransUI.View.AppTransView MainWindowObject
        {
            get
            {
                return this._mainWindowObject;
            }
            set
            {
                this._mainWindowObject = value;
            }
        }
    }
}
