namespace TellaDor.SimulatorModes
{
    public interface ISimulatorModes
    {
        bool IsInstructorMode();
    }

    /// <summary>
    /// The mode the simulator was started in.
    /// </summary>
    public class SimulatorModes : ISimulatorModes
    {
        private readonly bool instructorMode;

        public SimulatorModes(bool instructorMode)
        {
            this.instructorMode = instructorMode;
        }

        public bool IsInstructorMode() => instructorMode;
    }
}
