using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("MelveVo.Tests")]
