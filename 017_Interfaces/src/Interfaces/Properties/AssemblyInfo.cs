[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TotalStation.Tests")]
