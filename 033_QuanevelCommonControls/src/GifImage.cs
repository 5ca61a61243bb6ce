/*
 * Declares two data holders: routed event arguments that carry an exception in a public field, and
 * a plain object that bundles a web request, two streams and a byte buffer.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;

namespace Quanevel.Common.Controls
{
    public class GifImageExceptionRoutedEventArgs : RoutedEventArgs
    {
        public Exception ErrorException;
        public GifImageExceptionRoutedEventArgs(RoutedEvent routedEvent, object obj)
            : base(routedEvent, obj)
        {
        }
    }


    class WebReadState
    {
        public WebRequest webRequest;
        public MemoryStream memoryStream;
        public Stream readStream;
        public byte[] buffer;
    }

}
