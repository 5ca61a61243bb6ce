/*
 * Parses a login response into UserLoginModels plus Code, Message and SpecialTips. Init reads the
 * status from the first result element, then profile and logo data from ueserinfo elements. It
 * takes owned products and per-package validity from product_list, and up to four tip strings from
 * parameter_list. Finally it reads the server time and guid from the result element. Everything
 * lands in the one UserLoginModel created with this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    /// 用户在线登陆
    /// </summary>
    class UserLoginInfoXmlModel : ModelBase
    {
        /// <summary>
        /// Target of every parse step in Init. Init never recreates it or clears its lists, so
        /// repeated calls append to ProductList and ProductPower.
        /// </summary>
        private Model.NetAPIModel.UserLoginModel models=new Model.NetAPIModel.UserLoginModel();
        /// <summary>
        /// 保存特殊提示消息
        /// </summary>
        public System.Collections.Generic.List<string> SpecialTips;

        public UserLoginInfoXmlModel()
        {
            NameSpace = "netbk/userLogin";
            CanNetOut = true;
        }


        public string Code { get; set; }
        public string Message { get; set; }

        public Model.NetAPIModel.UserLoginModel UserLoginModels
        {
            get { return models; }
            set { models = value; }
        }

        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            #region 解析基本信息
            var bodys = from q in doc.Descendants(XName.Get("result"))
                        select q;
            // code is read as an attribute of result, while message, systemTime and guid are read
            // as child elements. A response with no result element makes this line throw
            // NullReferenceException.
            Code = bodys.FirstOrDefault().Attribute(XName.Get("code")).Value;
            Message = GetElementValue(bodys.FirstOrDefault(), "message");
            #endregion
            #region 解析登陆信息
            var logins = from q in doc.Descendants(XName.Get("ueserinfo"))
                         select q;
            // TryGetValue below writes into defalutLogoName. opertype ends up holding the value
            // from the last logo element read.
            string defalutLogoName = string.Empty;
            string opertype = string.Empty;
            foreach (var login in logins)
            {
                models.Personid = GetAttributeValue(login, "personid");
                models.Username = GetAttributeValue(login, "name");
                models.Account = GetAttributeValue(login, "account");
                models.PhoneNumber = GetAttributeValue(login, "phone_number");
                models.Email = GetAttributeValue(login, "email");
                Dictionary<string, string> saveLogoDic = new Dictionary<string, string>();
                var logolist = login.Descendants(XName.Get("logolist")).FirstOrDefault();
                if (logolist != null)
                {
                    var logos = logolist.Elements(XName.Get("logo"));
                    foreach (var item in logos)
                    {
                        opertype = GetAttributeValue(item, "opertype");//获取判断条件
                        // logotype is the key, so two logos with the same logotype make
                        // Dictionary.Add throw ArgumentException.
                        saveLogoDic.Add(GetAttributeValue(item, "logotype"), GetAttributeValue(item, "logourl"));
                    }

                    //优先使用logotype=2的头像
                    if (saveLogoDic.TryGetValue("2", out defalutLogoName))
                    {
                        models.LogoUrl = defalutLogoName;
                    }
                    else if (saveLogoDic != null && saveLogoDic.Count > 2)//否则取第二项
                    {
                        // Reached only with three or more entries and no key 2; the entry taken is
                        // the second in the dictionary's enumeration order. With one or two
                        // entries, LogoUrl keeps whatever it held.
                        models.LogoUrl = saveLogoDic.ToList()[1].Value;
                    }

                    // With opertype 0, the logo value is appended to a pack URI into the Comm
                    // assembly's HeadLogo image folder, so it is treated as a path inside that
                    // folder.
                    if (!string.IsNullOrEmpty(models.LogoUrl) && !string.IsNullOrEmpty(opertype) && opertype == "0")
                    {
                        models.LogoUrl = "pack://application:,,,/TeacherAssistant.CoursewareEditor.Comm;component/Images/PersonalCenter/HeadLogo/" + models.LogoUrl;
                    }
                }
            }
            #endregion
            #region 解析产品列表和功能列表
            XElement product_list = doc.Descendants(XName.Get("product_list")).FirstOrDefault();
            if (product_list != null)
            {
                //保存产品列表
                XElement list = product_list.Descendants(XName.Get("list")).FirstOrDefault();
                if (list != null)
                {
                    var items = list.Descendants(XName.Get("item"));
                    if (items != null)
                    {
                        foreach (var item in items)
                        {
                            // Each item under the first list element becomes a ProductBaseInfo
                            // carrying its id and name attributes.
                            Model.ShowUserInfo.ProductBaseInfo product = new Model.ShowUserInfo.ProductBaseInfo();
                            product.ID = GetAttributeValue(item, "id");
                            product.ProductName = GetAttributeValue(item, "name");
                            models.ProductList.Add(product);
                        }
                    }
                }

                //保存功能列表
                XElement usingPower = product_list.Descendants(XName.Get("sale_product_list")).FirstOrDefault();
                if (usingPower != null)
                {
                    var products = usingPower.Descendants(XName.Get("product"));
                    if (products != null)
                    {
                        foreach (var item in products)
                        {
                            Model.ShowUserInfo.ProductsRange package = new Model.ShowUserInfo.ProductsRange();
                            package.ProductID = GetAttributeValue(item, "id");

                            // The array repeats one separator, so the id splits on underscores
                            // into at most four parts, with empty parts dropped. For example,
                            // a_b_c_d gives section a, subject b, grade c and volume d, while
                            // a_b_c_d_e leaves d_e as the volume.
                            char[] charSplit = { '_', '_', '_' };
                            string[] productInfo = package.ProductID.Split(charSplit, 4, StringSplitOptions.RemoveEmptyEntries);
                            // Ids that yield fewer than four parts leave Section, Subject, Grade
                            // and Volume unset.
                            if (productInfo.Count() == 4)
                            {
                                package.Section = productInfo[0];
                                package.Subject = productInfo[1];
                                package.Grade = productInfo[2];
                                package.Volume = productInfo[3];
                            }
                            // Descendants searches every depth under this product, so nested item
                            // elements at any level become validity entries.
                            var usings = item.Descendants(XName.Get("item"));
                            if (usings != null)
                            {
                                foreach (var item2 in usings)
                                {
                                    Model.ShowUserInfo.ProductValidDate detail = new Model.ShowUserInfo.ProductValidDate();
                                    detail.Product.ID = GetAttributeValue(item2, "id");
                                    detail.Product.ProductName = GetAttributeValue(item2, "name");
                                    // endtime is parsed only when the attribute value is not null.
                                    // DateTime.Parse throws FormatException on text it cannot
                                    // read.
                                    if (GetAttributeValue(item2, "endtime") != null)
                                    {
                                        detail.EndTime = DateTime.Parse(GetAttributeValue(item2, "endtime"));
                                    }
                                    package.ProductUsed.Add(detail);
                                }
                            }
                            models.ProductPower.Add(package);
                        }
                    }
                }
            }

            XElement parameter_list = doc.Descendants(XName.Get("parameter_list")).FirstOrDefault();
            // Any count value other than the text 0 enters this block.
            if (parameter_list != null
                && GetAttributeValue(parameter_list, "count") != "0")
            {
                SpecialTips = new List<string>();
                List<XElement> elements = new List<XElement>();
                elements.Add(parameter_list.Element(XName.Get("ts1")));
                elements.Add(parameter_list.Element(XName.Get("ts2")));
                elements.Add(parameter_list.Element(XName.Get("ts3")));
                elements.Add(parameter_list.Element(XName.Get("ts4")));
                // Always adds exactly four entries in ts1 to ts4 order, with an empty string for
                // each missing element, so a tip's position stays fixed.
                foreach (var item in elements)
                {
                    if (item != null)
                    {
                        SpecialTips.Add(item.Value);
                    }
                    else
                    {
                        SpecialTips.Add(string.Empty);
                    }
                }
            }
            #endregion

            //加载系统的时间
            if (GetElementValue(bodys.FirstOrDefault(), "systemTime") != null)
            {
                // Parsed with DateTime.Parse under the current culture, so an unreadable
                // systemTime throws FormatException.
                models.SystemTime = DateTime.Parse(GetElementValue(bodys.FirstOrDefault(), "systemTime"));
            }

            //guid用于统计客户端在线登陆
            models.Guid = GetElementValue(bodys.FirstOrDefault(), "guid");
        }
    }
}
