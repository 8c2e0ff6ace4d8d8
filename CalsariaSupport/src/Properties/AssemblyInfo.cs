using System.Runtime.CompilerServices;

// The tests reach the library's internal geometry and collection classes.
[assembly: InternalsVisibleTo("lordaNor.Tests")]
