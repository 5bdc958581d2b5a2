/*
 * Holds a header title plus back and next commands; all three stay null until a caller sets them.
 */
using SimpleBind.EventBinding;

namespace Assets.ViewModels.Common
{
    public class CommonHeaderViewModel
    {
        public CommonHeaderViewModel()
        {
        }

        public string Title { get; set; }

        public Command BackCommand { get; set; }

        public Command NextCommand { get; set; }
    }
}
