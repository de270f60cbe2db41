namespace nsoftware.ZalreNo {
    /// <summary/>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AboutTlsclientTypeEditor: sbx200a {
    }
}
