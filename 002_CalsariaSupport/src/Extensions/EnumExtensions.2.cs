using System;
using System.Reflection;
using System.ComponentModel;

namespace Calsaria.Support.Extensions
{
    public static partial class EnumExtensions
    {
    }
}
