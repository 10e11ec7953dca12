namespace taldario.Tools
{
    /// <summary>
    /// Defines the progress event arguments
    /// </summary>
    public class ProgressEventArgs
    {
        /// <summary>
        /// The current status progress state
        /// </summary>
        private int currentStep;
        /// <summary>
        /// The maximum status progress value
        /// </summary>
        private int maxSteps;
        /// <summary>
        /// The status description
        /// </summary>
        private string description = "";

        /// <summary>
        /// Creates a new progress event arguments class
        /// </summary>
        /// <param name="currentStep">The actual progress state</param>
        /// <param name="maxSteps">The maximum of steps</param>
        /// <param name="description">The status info message</param>
        public ProgressEventArgs(int currentStep, int maxSteps, string description)
        {
            // The values are set only here and are read-only from then on.
            this.currentStep = currentStep;
            this.maxSteps = maxSteps;
            this.description = description;
        }

        /// <summary>
        /// Returns the current progress step
        /// </summary>
        public int CurrentStep
        {
            get
            {
                return this.currentStep;
            }
        }

        /// <summary>
        /// Returns the maximum number of steps
        /// </summary>
        public int MaxSteps
        {
            get
            {
                return this.maxSteps;
            }
        }

        /// <summary>
        /// Returns the status info message
        /// </summary>
        public string Description
        {
            get
            {
                return this.description;
            }
        }
    }
}
