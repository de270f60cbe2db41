namespace OBDEREX.Desk.Communication;

/// <summary>Represents the arguments calling viewer note category.</summary>
public enum MessageCategory
{
    /// <summary>The default message category.</summary>
    DEFAULT,

    /// <summary>The warn message category.</summary>
    WARN,

    /// <summary>The error message category.</summary>
    ERROR,

    /// <summary>Message category flag to hide the user interface of the running viewer.</summary>
    HIDE_UI,

    /// <summary>Message category to change the form state.</summary>
    STATE,

    /// <summary>Message category for print data.</summary>
    PRINT_DATA,

    /// <summary>Message category to trigger the viewer to log its own messages.</summary>
    LOG_MSG,

    /// <summary>Message category to close the viewer.</summary>
    EXIT,

    /// <summary>Message category to trigger the viewers sprawdzIDaneWaluta (check data currency) logic.</summary>
    SprawdzDane,

    /// <summary>Message category to trigger the viewers wyborPin logic.</summary>
    WYBOR_PIN,

    /// <summary>Message category to start headless mode.</summary>
    START_HEADLESS,

    /// <summary>Message category for success.</summary>
    SUKCES,

    /// <summary>Message category for election.</summary>
    WYBOR,

    /// <summary>Message category for starting the signature invokation  logic of the viewer.</summary>
    PODPIS_INVOKE
}
