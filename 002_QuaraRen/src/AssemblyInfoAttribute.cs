/*
 * Declares an attribute whose constructor takes a string and stores nothing.
 */
using System;
using System.Runtime.CompilerServices;

namespace QuaraRen
{
    class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
