// Stand-in for the instrument core's SCPI error numbers (Keysight.Ccl.Api.UI.Scpi).
namespace Keysight.Ccl.Api.UI.Scpi
{
    // SCPI command-error numbers.
    public enum ScpiStatusNumber
    {
        CommandError_Mac_InvalidInput = -100,
        CommandError_SpaceOutOfRange_InvalidKeywordWithSuggestion = -114
    }
}
