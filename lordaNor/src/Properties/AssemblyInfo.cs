using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("lordaNor.Tests")]
