/*
 * Maps each DesignerItemType value to the element class that handles it, in a static list that
 * getTypeBase scans. The static constructor fills the list before any other member of the class
 * runs, so lookups always see the built-in pairs. RegisterType appends further pairs, and
 * getTypeBase returns the class of the first pair whose key matches, or null. ElementFactory.GetT
 * uses this lookup to choose the class it instantiates.
 */
using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    /// <summary>
    /// Registry only: it stores and returns Type objects and never creates instances itself.
    /// </summary>
    public class ElementContainer
    {
        /// <summary>
        /// Pairs one DesignerItemType key with the element class registered for it; both values are
        /// fixed at construction and read-only afterwards.
        /// </summary>
        class Enumrelevance
        {
            private DesignerItemType _type;
            private Type _classType;

            public Enumrelevance(DesignerItemType type, Type classType)
            {
                _type = type;
                _classType = classType;
            }

            public DesignerItemType Type
            {
                get { return _type; }
            }

            public Type ClassType
            {
                get { return _classType; }
            }
        }

        /// <summary>
        /// Holds the entries in the order they were registered; lookup is a linear scan, so cost
        /// grows with the number of entries.
        /// </summary>
        private static List<Enumrelevance> lists;

        /// <summary>
        /// Runs once, before the first access to any static member, so getTypeBase never sees an
        /// empty list. ChemistryTool and PhysicalTool are registered here, but ElementFactory.GetT
        /// remaps them to Image when it is given a DesignerItem. They reach their own classes only
        /// when the enum value is passed directly.
        /// </summary>
        static ElementContainer()
        {
            lists = new List<Enumrelevance>();
            RegisterType(DesignerItemType.Default, typeof(DefaultElement));
            RegisterType(DesignerItemType.Text, typeof(TextEditor));
            RegisterType(DesignerItemType.Table, typeof(Table));
            RegisterType(DesignerItemType.ShapeLine, typeof(ShapeLine));
            RegisterType(DesignerItemType.Shape, typeof(Shape));
            RegisterType(DesignerItemType.Video, typeof(FileMedia));
            RegisterType(DesignerItemType.Swf, typeof(FileFlash));
            RegisterType(DesignerItemType.Phy, typeof(Comm.BasicElementsFactory.NBExperimentBase));
            RegisterType(DesignerItemType.Audio, typeof(FileAudio));
            RegisterType(DesignerItemType.Other, typeof(FileOther));
            RegisterType(DesignerItemType.Image, typeof(FileImage));
            RegisterType(DesignerItemType.TestQuestion, typeof(TestQuestion));
            RegisterType(DesignerItemType.ReferenceMaterials, typeof(ReferenceMaterials));
            RegisterType(DesignerItemType.Content, typeof(PlateContent));
            RegisterType(DesignerItemType.Pic, typeof(PlateImage));
            RegisterType(DesignerItemType.Media, typeof(PlateMedia));
            RegisterType(DesignerItemType.NetMeida, typeof(NetMedia));
            RegisterType(DesignerItemType.Group, typeof(Group));
            RegisterType(DesignerItemType.Resource, typeof(Resource));
            RegisterType(DesignerItemType.TextRead, typeof(ToolTextRead));
            RegisterType(DesignerItemType.ExtendedRead, typeof(ToolExtendedRead));
            RegisterType(DesignerItemType.CelebrityCard, typeof(ToolCelebrityCard));
            RegisterType(DesignerItemType.SubjectTool, typeof(ToolSubject));
            RegisterType(DesignerItemType.MathFomulor, typeof(MathFomulor));
            RegisterType(DesignerItemType.MathAssistantTool, typeof(ToolMathAssistant));
            RegisterType(DesignerItemType.PPT, typeof(FilePPT));

            RegisterType(DesignerItemType.Gallery, typeof(Comm.BasicElementsFactory.TeachingTemplate.Gallery));
            RegisterType(DesignerItemType.TimeAxis, typeof(Comm.BasicElementsFactory.TeachingTemplate.TimeAxis));
            RegisterType(DesignerItemType.KnowledgeTree, typeof(Comm.BasicElementsFactory.TeachingTemplate.KnowledgeTree));
            RegisterType(DesignerItemType.Flop, typeof(Comm.BasicElementsFactory.TeachingTemplate.Flop));
            RegisterType(DesignerItemType.Classification, typeof(Comm.BasicElementsFactory.TeachingTemplate.Classification));
            RegisterType(DesignerItemType.HaiciTranslater, typeof(TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.HaiciTranslater));
            RegisterType(DesignerItemType.CefGlueBrowser, typeof(TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.FileCefBrowser));
            RegisterType(DesignerItemType.ClozeTest, typeof(Comm.BasicElementsFactory.TeachingTemplate.Cloze));
            RegisterType(DesignerItemType.AtomicStructureTool, typeof(Comm.BasicElementsFactory.AtomicStructureTool));
            RegisterType(DesignerItemType.SortQuestion, typeof(Comm.BasicElementsFactory.TeachingTemplate.SortQuestion));
            RegisterType(DesignerItemType.ObjectiveFillTest, typeof(Comm.BasicElementsFactory.TeachingTemplate.ObjectiveFill));

            RegisterType(DesignerItemType.ChemistryTool, typeof(Comm.BasicElementsFactory.ChemistryTool));

            RegisterType(DesignerItemType.PhysicalTool, typeof(Comm.BasicElementsFactory.PhysicalTool));
            RegisterType(DesignerItemType.Dial, typeof(Comm.BasicElementsFactory.TeachingTemplate.Dial));
            RegisterType(DesignerItemType.FillTest, typeof(Comm.BasicElementsFactory.TeachingTemplate.Fill));
            RegisterType(DesignerItemType.MakeSentence, typeof(Comm.BasicElementsFactory.TeachingTemplate.MakeSentence));

        }

        /// <summary>
        /// Appends without checking for an existing key; because getTypeBase returns the first
        /// match, a second registration for an already registered type is never returned.
        /// </summary>
        public static void RegisterType(DesignerItemType type, Type classType)
        {
            lists.Add(new Enumrelevance(type, classType));
        }

        /// <summary>
        /// Compares each entry's key in registration order and stops at the first match, e.g. Shape
        /// returns typeof(Shape) after five comparisons.
        /// </summary>
        public static Type getTypeBase(DesignerItemType type)
        {
            foreach (Enumrelevance item in lists)
            {
                if (item.Type == type)
                {
                    return item.ClassType;
                }
            }
            // No entry for this key; callers such as ElementFactory.GetT treat null as "no
            // element".
            return null;
        }
    }
}
