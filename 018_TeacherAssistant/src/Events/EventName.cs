/*
 * Declares three event types on CompositePresentationEvent, each fixing its payload type: a string
 * for RefreshEvent and CourseEditEvent, and a five-item tuple led by a TeachingChapter for
 * CreateCoursewareEvent.
 */
using System;
using Quanevel.Common.Events;

namespace TeacherAssistant.Events
{
    public class RefreshEvent : CompositePresentationEvent<String>
    {


        public RefreshEvent()
        {

        }
    }

    public class CreateCoursewareEvent : CompositePresentationEvent<Tuple<TeacherAssistant.Models.TeachingChapter, string,bool, string,bool>>
    {
        public CreateCoursewareEvent()
        {

        }
    }

    public class CourseEditEvent : CompositePresentationEvent<String>
    {
        public CourseEditEvent()
        {

        }
    }
}
