/*
 * Contract a diagram control fulfils for AtomicStructureViewModel. It exposes its view model and
 * the text boxes that Save reads and Load fills: name, core, ion and one box per shell.
 */
using System;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.AtomStruct
{
    public interface IAtomComm
    {
        AtomicStructureViewModel VM { get; }

        int Type { get; }

        TextBox tbxAtomComm { get; }

        TextBox tbxAtomCoreComm { get; }

        TextBox tbxIonComm { get; }

        TextBox tbxShell1Comm { get; }

        TextBox tbxShell2Comm { get; }

        TextBox tbxShell3Comm { get; }

        TextBox tbxShell4Comm { get; }

        TextBox tbxShell5Comm { get; }

        TextBox tbxShell6Comm { get; }

        TextBox tbxShell7Comm { get; }
    }
}
