  /*
   * A Xamarin.Forms page whose constructor only loads its generated layout.
   */
  using Xamarin.Forms;

  namespace Scalable.Views
  {
    public partial class HistoryListPage : ContentPage
    {
      public HistoryListPage ()
      {
        // Builds the controls declared in the page's markup before they can be used.
        InitializeComponent ();
      }
    }
  }
