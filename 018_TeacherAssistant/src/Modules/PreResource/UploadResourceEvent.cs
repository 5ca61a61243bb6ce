/*
 * Declares an event type whose payload is a collection of resource items with a string and a flag.
 */
using System;
using Quanevel.Common.Events;
using TeacherAssistant.Models.Homework;
using System.Collections.ObjectModel;

namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// The class adds no members; subscribers receive the tuple exactly as published.
    /// </summary>
    public class UploadResourceEvent:
        CompositePresentationEvent<Tuple<ObservableCollection<ResourceItem>,string,bool>>
    {

    }
}
