// The tests reach the program's internal classes (such as the telemetry core's).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo ("ValviDor.Tests")]
