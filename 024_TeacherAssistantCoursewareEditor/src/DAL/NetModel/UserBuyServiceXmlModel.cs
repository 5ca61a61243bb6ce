/*
 * Turns a paged XML list of buy elements into UserBuyServiceModel rows, numbered across pages and
 * ordered by BuyTime2. Init stores the raw paging text, which Count, CurrentPage and PageSize
 * parse on every read. It then builds the rows, sorts and renumbers them. Finally it issues one
 * UserBuyServiceExtXmlModel request per row, and each request's callback fills that row's ExtModel
 * on the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class UserBuyServiceXmlModel : ModelBase
    {
        /// <summary>
        /// Raw count, currentpage and pagesize text taken from the root element; the int properties
        /// parse it lazily.
        /// </summary>
        string cntInStr, curPage, pageSize;
        private List<Model.NetAPIModel.UserBuyServiceModel> _userBuyServiceModels = new List<Model.NetAPIModel.UserBuyServiceModel>();

        public UserBuyServiceXmlModel()
        {
            NameSpace = "netbk/buyService";
        }

        public List<Model.NetAPIModel.UserBuyServiceModel> UserBuyServiceModels
        {
            get { return _userBuyServiceModels; }
            set { _userBuyServiceModels = value; }
        }

        /// <summary>
        /// Returns 0 when v is null or not an integer, since int.TryParse sets the out value to 0
        /// when it fails.
        /// </summary>
        private int GetElementInt(string v)
        {
            int UIntValue = 0;
            var re = int.TryParse(v, out UIntValue);
            if (re)
            {
                return UIntValue;
            }
            return UIntValue;
        }

        public int Count
        {
            get
            {
                return GetElementInt(cntInStr);
            }
        }

        public int CurrentPage
        {
            get
            {
                return GetElementInt(curPage);
            }
        }

        public int PageSize
        {
            get
            {
                return GetElementInt(pageSize);
            }
        }

        public override void Init(string result)
        {
            UserBuyServiceModels.Clear();
            XDocument doc = XDocument.Parse(result);

            cntInStr = GetElementValue(doc.Root, "count");
            curPage = GetElementValue(doc.Root, "currentpage");
            pageSize = GetElementValue(doc.Root, "pagesize");
            var bodys = doc.Descendants(XName.Get("body"));
            foreach (var body in bodys)
            {
                int i = 1;
                var buys = body.Descendants("buy");
                var models = from q in buys
                             select new Model.NetAPIModel.UserBuyServiceModel
                                    {
                                        // i++ runs once per element as ToList enumerates the
                                        // query, so page 3 with size 10 numbers the rows 21, 22,
                                        // 23 and so on.
                                        Number = (CurrentPage - 1) * PageSize + i++,
                                        ServiceName = GetElementValue(q, "productmange_name"),
                                        Limit = GetElementValue(q, "term"),
                                        ServicePrice = GetElementValue(q, "prodect_price"),
                                        BuyTime = GetElementValue(q, "add_time"),
                                        EndTime = GetElementValue(q, "end_time"),
                                        ServiceID = GetElementValue(q, "pkid")
                                    };
                UserBuyServiceModels = models.ToList();
            }
            // List.Sort is not stable, so rows with equal BuyTime2 may change their relative
            // order.
            UserBuyServiceModels.Sort((m1, m2) => { return m1.BuyTime2.CompareTo(m2.BuyTime2); });
            for (int i = 1; i <= UserBuyServiceModels.Count; i++)
            {
                // Numbers are reassigned after sorting so they follow purchase-time order. The
                // same page-offset formula applies: page 2 with size 10 gives 11, 12 and onward.
                UserBuyServiceModels[i - 1].Number = (CurrentPage - 1) * PageSize + i;
            }
            foreach (var item in UserBuyServiceModels)
            {
                // The callback closes over temp, so each reply writes into the row whose ServiceID
                // was sent.
                var temp = item;

                ModelFactory<UserBuyServiceExtXmlModel>.GetModelx(
                new
                {
                    inputID = temp.ServiceID

                }, (m, e) =>
                {
                    // Dispatcher.Invoke runs the assignment on the thread that owns the
                    // application's dispatcher.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        temp.ExtModel = m.ExtModel;
                    }));
                }, true, false, 0, "post", true);
            }
        }
    }
}
