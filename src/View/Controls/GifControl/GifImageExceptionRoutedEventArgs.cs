/// <summary>
/// Exception Event object
/// </summary>

using System;
using System.Windows;

namespace AppTransUI.View.Controls.GifControl
{
    public class GifImageExceptionRoutedEventArgs:RoutedEventArgs
    {
        /// <summary>
        /// Set by whoever raises the event, since the constructor only passes the routed event and
        /// source to the base class.
        /// </summary>
        public Exception ErrorException;
        public GifImageExceptionRoutedEventArgs(RoutedEvent routedEvent, object obj) : base(routedEvent, obj)
        {
        }
    }
}
