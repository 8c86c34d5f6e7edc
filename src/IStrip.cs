/*
 * A reward strip of the result panel, shown when its reward can be taken.
 */
public interface IStrip
{
    bool IsReady { get; }
}
