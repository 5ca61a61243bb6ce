/*
 * Office application identifiers numbered 0 to 10, with None as the zero default.
 */
namespace MireRa.Office.Applications {

  internal enum OfficeApplication {
    None = 0,
    Word = 1,
    Excel = 2,
    Visio = 3,
    Access = 4,
    Outlook = 5,
    Project = 6,
    InfoPath = 7,
    Publisher = 8,
    PowerPoint = 9,
    SharePointDesigner = 10
  }

}
