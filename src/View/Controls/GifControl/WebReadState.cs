using System.Linq;
using System.IO;
using System.Net;


/// <summary>
///State object for reading Gif data from the data stream
/// </summary>
namespace AppTransUI.View.Controls.GifControl
{
    /// <summary>
    /// Holds what one GIF download needs between reads. The caller fills every field; none are
    /// initialised here.
    /// </summary>
    public class WebReadState
    {
        // WebRequest object used to access webresource for Gif data
        public WebRequest webRequest;

        // buffer to store data read from the webresponse stream 
        public byte[] buffer;

        // temporary memoryStream to hold the data recived from the network for gif image data
        public MemoryStream memoryStream;

        // stremReader to read data from the network
        public Stream readStream;
    }
}
