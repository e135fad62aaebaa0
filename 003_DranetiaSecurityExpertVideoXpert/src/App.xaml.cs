using System.Windows;

namespace Dranetia.SecurityExpert.VideoXpertEventMapper
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
