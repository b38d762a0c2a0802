/*
 * Declares the WPF application class, which adds nothing beyond an empty constructor.
 */
using System.Windows;


namespace ConvertisseurRpgMakerTileSet {
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {
        
        public App() {
        }
    }
}
