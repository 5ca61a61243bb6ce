/*
 * Reads PowerPoint package XML parts with LINQ to XML and turns them into lookup dictionaries.
 * ReadSlideRels maps a slide's relationship Ids to their Target paths. ReadSlidePictures and
 * ReadSlideMedias return relationship Ids (such as "rId2") found in slide markup, and those Ids
 * can be looked up in the ReadSlideRels dictionary to reach the actual files.
 * ReadPowerPointVersion reads the application version from the extended-properties part. Each
 * method loads its own file path, and none of them share state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
namespace Quanevel.Common.Office
{
    internal class AnalysisSlideXml
    {

        /// <summary>
        /// Each child of the root must carry both Target and Id attributes, or reading .Value
        /// throws NullReferenceException.
        /// </summary>
        public static Dictionary<string, string> ReadSlideRels(string xmlName, string condition = "/media/image")
        {
            //  <Relationship Id="rId2" Type="http://schemas.openxmlformats.org/officeDocument/2006/relationships/notesSlide" Target="../notesSlides/notesSlide1.xml"/>
            var xml = XDocument.Load(xmlName);
            var dic = new Dictionary<string, string>();
            //foreach 可能顺序不对
            foreach (var element in xml.Root.Elements())
            {
                var value = element.Attribute("Target").Value;
                var key = element.Attribute("Id").Value;
                //取出 %20  空行
                value = value.Replace("%20", " ");
                // Dictionary.Add throws ArgumentException if the same Id appears twice, so the Ids
                // must be unique within the file.
                dic.Add(key, value);
            }
            return dic;
        }
        //读表版本号
        public static PowerPointVersion ReadPowerPointVersion(string xmlName)
        {
            XNamespace ns = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";
            // This default is returned when the AppVersion element is absent or matches none of
            // the checks below.
            PowerPointVersion version = PowerPointVersion.PowerPoint2010;//默认2010
            // XElement.Load returns the root element, so AppVersion is looked up only as a direct
            // child of that root.
            XElement xml = XElement.Load(xmlName);
            XName AppVersion = ns + "AppVersion";
            XElement Application = xml.Element(AppVersion);
            if (Application != null)
            {
                var value = Application.Value;
                // The checks run in sequence, and each match overwrites the last one, so the last
                // matching check decides the result; "15.0000" matches only the third check and
                // gives PowerPoint2013.
                if (value.Contains("12"))//12.0000
                {
                    version = PowerPointVersion.PowerPoint2007;
                }
                if (value.Contains("14"))//14.0000
                {
                    version = PowerPointVersion.PowerPoint2010;
                }
                if (value.Contains("15"))//15.0000
                {
                    version = PowerPointVersion.PowerPoint2013;
                }
            }
            return version;
        }

        //处理幻灯片图片
        /**
         * <p:pic>
    <p:nvPicPr>
      <p:cNvPr id="3" name="图片 2">
      <p:nvPr><p:extLst>
    <p:ext uri="{DAA4B4D4-6D71-4841-9C94-3DE7FCFB9230}">
      <p14:media xmlns:p14="http://schemas.microsoft.com/office/powerpoint/2010/main" r:embed="rId1"/></p:ext></p:extLst>
         * 
         * 
         * photo    <p:nvPr><p:ph sz="quarter" idx="1"/></p:nvPr>
    <p:nvPr>

        <p14:cNvPr id="7" name="图片 6"/>
        <p14:cNvPicPr preferRelativeResize="0"/>
        <p14:nvPr><p:ph type="pic" idx="1"/></p14:nvPr>    </p:nvPr>
      </p:cNvPr><p:cNvPicPr><a:picLocks noChangeAspect="1"/></p:cNvPicPr><p:nvPr/></p:nvPicPr>
    <p:blipFill><a:blip r:embed="rId2"/><a:stretch><a:fillRect/></a:stretch></p:blipFill>
    <p:spPr><a:xfrm><a:off x="4478655" y="1129665"/><a:ext cx="2600960" cy="3046095"/></a:xfrm>
    <a:prstGeom prst="rect"><a:avLst/></a:prstGeom></p:spPr>
  </p:pic>
         */
        public static Dictionary<int, string> ReadSlidePictures(string xmlName)
        {
            XNamespace a = "http://schemas.openxmlformats.org/drawingml/2006/main";
            XNamespace r = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            XNamespace p = "http://schemas.openxmlformats.org/presentationml/2006/main";
            XDocument xml = XDocument.Load(xmlName);
            XName pic = p + "pic";
            XName pBlipFill = p + "blipFill";
            XName aBlip = a + "blip";
            XName rEmbed = r + "embed";
            XName pNvPicPr = p + "nvPicPr";
            XName pCNvPr = p + "cNvPr";
            XName aHlinkClick = a + "hlinkClick";

            int index = 1;
            // Pictures that carry an a:hlinkClick are left out. The select is deferred, so index++
            // runs while the foreach consumes it, and the kept pictures are numbered 1, 2, 3 in
            // document order. A p:pic without nvPicPr/cNvPr or blipFill/blip/r:embed throws
            // NullReferenceException.
            var embedRelations = from picture in xml.Descendants(pic)
                                 //必须是没有链接的
                                 where picture.Element(pNvPicPr).Element(pCNvPr).Element(aHlinkClick) == null
                                 select new
                                 {
                                     //Index One，Two， 
                                     Index = index++,
                                     Embed = picture.Element(pBlipFill).Element(aBlip).Attribute(rEmbed).Value
                                 };
            var dic = new Dictionary<int, string>();
            foreach (var item in embedRelations)
            {
                // Each value is the blip's r:embed relationship Id, for example {1: "rId2"}.
                dic.Add(item.Index, item.Embed);
            }
            return dic;
        }
        public static Dictionary<int, string> ReadSlideMedias(string xmlName)
        {
            XNamespace a = "http://schemas.openxmlformats.org/drawingml/2006/main";
            XNamespace r = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            XNamespace p = "http://schemas.openxmlformats.org/presentationml/2006/main";
            XDocument xml = XDocument.Load(xmlName);
            XName pic = p + "pic";
            XName pBlipFill = p + "blipFill";
            XName aBlip = a + "blip";
            XName rEmbed = r + "embed";
            XName pNvPicPr = p + "nvPicPr";
            XName pCNvPr = p + "cNvPr";
            XName aHlinkClick = a + "hlinkClick";
            XName pNvPr = p + "nvPr";

            XName aVideoFile = a + "videoFile";
            XName aAudioFile = a + "audioFile";
            XName rLink = r + "link";
            XName extLst = p + "extLst";
            XName ext = p + "ext";
            XNamespace pa14 = "http://schemas.microsoft.com/office/powerpoint/2010/main";//http://schemas.microsoft.com/office/powerpoint/2010/main
            XName media = pa14 + "media";
            XName embed = r + "embed";
            // This helper returns the r:embed of the p14:media extension when the whole chain
            // nvPicPr/nvPr/extLst/ext/media is present. If any step is missing, the
            // NullReferenceException is caught and null is returned, so pictures without the
            // extension still go into the result.
            Func<XElement, string> func = (picture) =>
            {
                try
                {
                    return picture.Element(pNvPicPr).Element(pNvPr).Element(extLst).Element(ext).Element(media).Attribute(embed).Value;
                }
                catch { }
                return null;
            };
            // The index only counts pictures that pass the hyperlink and media filters, so the numbers stay
            // contiguous from 1 and ignore plain pictures. The query is deferred, so index++ runs
            // during the foreach, and a second enumeration would continue from the last value.
            int index = 1;

            var embedRelations = from picture in xml.Descendants(pic)
                                 //必须是有链接的
                                 where picture.Element(pNvPicPr).Element(pCNvPr).Element(aHlinkClick) != null
                                 where picture.Element(pNvPicPr).Element(pNvPr).Element(aVideoFile) != null || picture.Element(pNvPicPr).Element(pNvPr).Element(aAudioFile) != null
                                 select new
                                 {
                                     Index = index++,
                                     IsVideo = picture.Element(pNvPicPr).Element(pNvPr).Element(aVideoFile) != null,
                                     Embed = picture.Element(pNvPicPr).Element(pNvPr).Element(aVideoFile) != null ? picture.Element(pNvPicPr).Element(pNvPr).Element(aVideoFile).Attribute(rLink).Value : picture.Element(pNvPicPr).Element(pNvPr).Element(aAudioFile).Attribute(rLink).Value,
                                     Embed1 = picture.Element(pBlipFill).Element(aBlip).Attribute(rEmbed).Value,
                                     MediaName = picture.Element(pNvPicPr).Element(pCNvPr).Attribute("name").Value,
                                     DefaultEmbed = func(picture)//ext
                                 };
            var dic = new Dictionary<int, string>();
            foreach (var item in embedRelations)
            {
                // The fields are packed as kind*mediaEmbed*link*name*blipEmbed. For example, a
                // video with media rId2, link rId3, name "Movie 1" and blip rId4 gives
                // "1*rId2*rId3*Movie 1*rId4". When the extension is missing, the null concatenates
                // as empty text, giving "0**rId3*…".
                dic.Add(item.Index, (item.IsVideo ? "1*" : "0*") + item.DefaultEmbed + "*" + item.Embed + "*" + item.MediaName + "*" + item.Embed1);
            }
            return dic;
        }
    }
}
