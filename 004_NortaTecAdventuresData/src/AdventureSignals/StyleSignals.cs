/*
 * A single static signal that passes a loaded StyleConfiguration to its listeners.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;


namespace NortaTec.Adventures.Data.AdventureSignals
{
    public static class StyleSignals
    {
        public static Signal<StyleConfiguration> StylesLoaded = new Signal<StyleConfiguration>();
    }
}
