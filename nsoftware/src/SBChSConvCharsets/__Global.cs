/*
 * Runs one-time setup for the SBChSConvCharsets namespace. A single static Initialize method is
 * guarded by the shared bIsInit flag. It calls the Initialize method of 74 nested __Global classes
 * in a fixed order. It then passes six metaclass instances from SBChSConv to
 * SBChSConvBase.__Global.RegisterCharset. Because the flag is checked and set first, only the
 * first call to Initialize does any work, and every later call returns at once.
 */
using SBChSConv;
using SBChSConvBase;
using SBUtils;
namespace SBChSConvCharsets
{
    /// <summary>
    /// Holds only static members, so it is a container for the setup entry point and its guard
    /// flag, with no instance state involved.
    /// </summary>
    public class __Global
    {
        /// <summary>
        /// Callers may call this any number of times, but the work runs once, since nothing in this
        /// class ever sets bIsInit back to false.
        /// </summary>
        public static void Initialize()
        {
            // Returns before touching any nested initializer once an earlier call has passed this
            // point, including a call that is still running further up the same call stack.
            if (bIsInit)
                return;
            // The flag is set before any nested Initialize runs, so if one of them calls back into
            // this method, it returns at the check above instead of recursing. If a nested call
            // throws, the flag stays true, so a later call does not retry the remaining steps.
            bIsInit = true;
            // The nested initializers run one after another in the order listed. Each is called
            // once during the first pass and never again on later calls to this method.
            global::SBChSConvCharsets.csISO_8859_2.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_3.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_4.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_5.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_6.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_7.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_8.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_8i.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_9.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_10.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_11.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_13.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_14.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_15.__Global.Initialize();
            global::SBChSConvCharsets.csISO_8859_16.__Global.Initialize();
            global::SBChSConvCharsets.csCP1250.__Global.Initialize();
            global::SBChSConvCharsets.csCP1251.__Global.Initialize();
            global::SBChSConvCharsets.csCP1252.__Global.Initialize();
            global::SBChSConvCharsets.csCP1253.__Global.Initialize();
            global::SBChSConvCharsets.csCP1254.__Global.Initialize();
            global::SBChSConvCharsets.csCP1255.__Global.Initialize();
            global::SBChSConvCharsets.csCP1256.__Global.Initialize();
            global::SBChSConvCharsets.csCP1257.__Global.Initialize();
            global::SBChSConvCharsets.csCP1258.__Global.Initialize();
            global::SBChSConvCharsets.csCP037.__Global.Initialize();
            global::SBChSConvCharsets.csCP424.__Global.Initialize();
            global::SBChSConvCharsets.csCP437.__Global.Initialize();
            global::SBChSConvCharsets.csCP500.__Global.Initialize();
            global::SBChSConvCharsets.csCP737.__Global.Initialize();
            global::SBChSConvCharsets.csCP775.__Global.Initialize();
            global::SBChSConvCharsets.csCP850.__Global.Initialize();
            global::SBChSConvCharsets.csCP852.__Global.Initialize();
            global::SBChSConvCharsets.csCP853.__Global.Initialize();
            global::SBChSConvCharsets.csCP855.__Global.Initialize();
            global::SBChSConvCharsets.csCP856.__Global.Initialize();
            global::SBChSConvCharsets.csCP857.__Global.Initialize();
            global::SBChSConvCharsets.csCP860.__Global.Initialize();
            global::SBChSConvCharsets.csCP861.__Global.Initialize();
            global::SBChSConvCharsets.csCP862.__Global.Initialize();
            global::SBChSConvCharsets.csCP863.__Global.Initialize();
            global::SBChSConvCharsets.csCP864.__Global.Initialize();
            global::SBChSConvCharsets.csCP865.__Global.Initialize();
            global::SBChSConvCharsets.csCP866.__Global.Initialize();
            global::SBChSConvCharsets.csCP869.__Global.Initialize();
            global::SBChSConvCharsets.csCP874.__Global.Initialize();
            global::SBChSConvCharsets.csCP875.__Global.Initialize();
            global::SBChSConvCharsets.csCP1006.__Global.Initialize();
            global::SBChSConvCharsets.csCP1131.__Global.Initialize();
            global::SBChSConvCharsets.csCP1133.__Global.Initialize();
            global::SBChSConvCharsets.csBigFive.__Global.Initialize();
            global::SBChSConvCharsets.csKOI8R.__Global.Initialize();
            global::SBChSConvCharsets.csKOI8U.__Global.Initialize();
            global::SBChSConvCharsets.csKOI8RU.__Global.Initialize();
            global::SBChSConvCharsets.csKOI8T.__Global.Initialize();
            global::SBChSConvCharsets.csGeorgianAcademy.__Global.Initialize();
            global::SBChSConvCharsets.csGeorgianPS.__Global.Initialize();
            global::SBChSConvCharsets.csGEOSTD8.__Global.Initialize();
            global::SBChSConvCharsets.csARMSCII_8.__Global.Initialize();
            global::SBChSConvCharsets.csVISCII.__Global.Initialize();
            global::SBChSConvCharsets.csAtariST.__Global.Initialize();
            global::SBChSConvCharsets.csHPRoman8.__Global.Initialize();
            global::SBChSConvCharsets.csNextStep.__Global.Initialize();
            global::SBChSConvCharsets.csMacCeltic.__Global.Initialize();
            global::SBChSConvCharsets.csMacCentralEuropean.__Global.Initialize();
            global::SBChSConvCharsets.csMacCroatian.__Global.Initialize();
            global::SBChSConvCharsets.csMacCyrillic.__Global.Initialize();
            global::SBChSConvCharsets.csMacGaelic.__Global.Initialize();
            global::SBChSConvCharsets.csMacGreek.__Global.Initialize();
            global::SBChSConvCharsets.csMacHebrew.__Global.Initialize();
            global::SBChSConvCharsets.csMacIcelandic.__Global.Initialize();
            global::SBChSConvCharsets.csMacRoman.__Global.Initialize();
            global::SBChSConvCharsets.csMacRomanian.__Global.Initialize();
            global::SBChSConvCharsets.csMacThai.__Global.Initialize();
            global::SBChSConvCharsets.csMacTurkish.__Global.Initialize();
            // The six registrations come only after all 74 nested initializers have returned, in
            // the order UTF32, UTF32BE, UTF16, UTF16BE, UTF8, UTF7. Each one passes the Instance
            // member of that type's MetaClass.
            global::SBChSConvBase.__Global.RegisterCharset(global::SBChSConv.TPlUTF32.MetaClass.Instance);
            global::SBChSConvBase.__Global.RegisterCharset(global::SBChSConv.TPlUTF32BE.MetaClass.Instance);
            global::SBChSConvBase.__Global.RegisterCharset(global::SBChSConv.TPlUTF16.MetaClass.Instance);
            global::SBChSConvBase.__Global.RegisterCharset(global::SBChSConv.TPlUTF16BE.MetaClass.Instance);
            global::SBChSConvBase.__Global.RegisterCharset(global::SBChSConv.TPlUTF8.MetaClass.Instance);
            global::SBChSConvBase.__Global.RegisterCharset(global::SBChSConv.TPlUTF7.MetaClass.Instance);
        }
        /// <summary>
        /// Starts false, so the first call performs the full setup. Being internal, it can also be
        /// read or set by other code in the same assembly, which would change whether Initialize
        /// does any work.
        /// </summary>
        internal static bool bIsInit = false;
    }
} // namespace SBChSConvCharsets
