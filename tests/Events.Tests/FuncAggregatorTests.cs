using Quanevel.Common.Events;
using Xunit;

namespace Events.Tests
{
    public class FuncAggregatorTests
    {
        [Fact]
        public void FunctionsAndActionsAreCalledByName()
        {
            IFuncAggregator funcs = new EventFacade();
            funcs.AddFunc<string>("Book_Func_Path", id => "books/" + id);
            string received = null;
            funcs.AddAction("Editor_Action_Save", p => { received = p.Result; });

            Assert.Equal("books/42", funcs.Func<string>("Book_Func_Path", "42"));
            funcs.Action("Editor_Action_Save", new SaveResult { Result = "saved" });
            Assert.Equal("saved", received);

            funcs.Remove("Book_Func_Path");
            Assert.Null(funcs.Func<string>("Book_Func_Path", "42"));
            Assert.False(funcs.Func<bool>("Unknown_Func"));
            funcs.Action("Unknown_Action");
        }

        public class SaveResult
        {
            public string Result { get; set; }
        }
    }
}
