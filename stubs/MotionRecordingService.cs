// Stand-in for the host's motion recording service (DalviRel, not to be had here): keeps each record and prints it as one line.
using System;
using System.Collections.Generic;

namespace DalviRel.I.Services.DomainServices
{
    public class MotionRecordingService : IMotionRecordingService
    {
        public List<List<string>[]> Records { get; } = new List<List<string>[]>();

        public void Record(List<string> modules, List<string> devices, List<string> axisNumbers, List<string> parameters)
        {
            var _Record = new[] { modules, devices, axisNumbers, parameters };
            Records.Add(_Record);
            Console.WriteLine("Record: " + string.Join(" | ", Array.ConvertAll(_Record, l => string.Join(", ", l))));
        }
    }
}
