using System.Runtime.CompilerServices;

// i test (tests/Tests.csproj) usano Program.SerialPortManager e Program.Coordinate
[assembly: InternalsVisibleTo("TotalStation.Tests")]
