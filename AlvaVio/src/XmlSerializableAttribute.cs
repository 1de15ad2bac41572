using System;

namespace AlvaVio
{
    //! Marks the setup classes written to the cabinet XML; nothing reads it
    [AttributeUsage(AttributeTargets.Class)]
    public class XmlSerializableAttribute : Attribute
    {
    }
}
