/*
 * Asks whether a sweep may run and marks that one step happened.
 */
namespace Common
{
    public interface IGcSweepingStrategy
    {
        bool Sweepable();

        void MarkSweepStep();
    }
}
