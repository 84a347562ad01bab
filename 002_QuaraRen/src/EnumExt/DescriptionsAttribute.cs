/*
 * Attribute carrying a name and a description, both set by its constructor and read-only from
 * outside.
 */
using System;

namespace QuaraRen.EnumExt
{
    public class DescriptionsAttribute : Attribute
    {
        public DescriptionsAttribute(string name, string description)
        {
            this.Name = name;
            this.Description = description;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
    }
}
