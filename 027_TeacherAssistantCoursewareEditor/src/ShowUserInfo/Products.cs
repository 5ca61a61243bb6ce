using System;
using System.Collections.Generic;

namespace TeacherAssistant.CoursewareEditor.Model.ShowUserInfo
{
    /// <summary>
    /// A product of the login reply's product list.
    /// </summary>
    public class ProductBaseInfo
    {
        public string ID { get; set; }

        public string ProductName { get; set; }
    }

    /// <summary>
    /// A sold product package for one section, subject, grade and volume, with the products it grants.
    /// </summary>
    public class ProductsRange
    {
        public string ProductID { get; set; }

        public string Section { get; set; }

        public string Subject { get; set; }

        public string Grade { get; set; }

        public string Volume { get; set; }

        public List<ProductValidDate> ProductUsed { get; set; } = new List<ProductValidDate>();
    }

    /// <summary>
    /// A granted product and the end of its licence.
    /// </summary>
    public class ProductValidDate
    {
        public ProductBaseInfo Product { get; set; } = new ProductBaseInfo();

        public DateTime EndTime { get; set; }
    }

    /// <summary>
    /// A publishing platform as the platform lists hold it.
    /// </summary>
    public class Platform : PlatformInfo
    {
    }
}
