/*
 * Declares four publish/subscribe event types, two carrying an associate book and two carrying an
 * integer, plus an exception that carries a book alongside its message so a handler can reach the
 * book that raised it.
 */
using System;
using TeacherAssistant.Core;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using Quanevel.Common.Network;
using ThoughtWorks.QRCode.Codec;
using Quanevel.Common.Tool.Preview;
using Quanevel.Common.Events;
using Quanevel.Common.Utility.Logger;

namespace TeacherAssistant.Services
{
    public class AssociateBookAddEvent : CompositePresentationEvent<Models.AssociateBook.Book> { }
    public class AssociateBookChangeEvent : CompositePresentationEvent<int> { }
    public class AssociateBookDeleteEvent : CompositePresentationEvent<Models.AssociateBook.Book> { }
    public class AssociateBookFreshEvent : CompositePresentationEvent<int> { }

    /// <summary>
    /// The book is passed to the constructor and kept in a settable property, so a catch block can
    /// read it or replace it.
    /// </summary>
    public class AddBookExistException : Exception
    {
        public Models.AssociateBook.Book book
        {
            get;
            set;
        }
        public AddBookExistException(Models.AssociateBook.Book b, string message)
            : base(message)
        {
            book = b;
        }
    }
}
