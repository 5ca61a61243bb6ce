using System.Runtime.CompilerServices;

// The data-layer tests send the internal request models through ModelFactory.
[assembly: InternalsVisibleTo("EditorComm.Tests")]
