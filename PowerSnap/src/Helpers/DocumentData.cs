/*
 * Carries a document's content as a single settable stream property.
 */
using Microsoft.Maui.Storage;
using System.IO;
using System.Reflection.PortableExecutable;
using Renvetor.ElneLia.Mobile.Models;

namespace PowerSnap.Helpers;

public class DocumentData
{
    public Stream StreamData { get; set; }
}
