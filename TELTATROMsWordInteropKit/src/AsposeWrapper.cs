using System;
using TELTATRO.AppKit;

namespace TELTATRO.MsWordInteropKit
{
    /// <summary>
    /// Aspose.Words in place of Word: it reads and writes Word documents without Word once its
    /// licence is set.
    /// </summary>
    public class AsposeWrapper : MsWordWrapper
    {
        const string LicenseName = "Aspose.Words.lic";
        bool? mLicensed;

        bool Licensed
        {
            get
            {
                if (mLicensed == null)
                {
                    try
                    {
                        new Aspose.Words.License().SetLicense(LicenseName);
                        mLicensed = true;
                    }
                    catch (Exception)
                    {
                        // Aspose reports a missing or invalid licence by throwing.
                        mLicensed = false;
                    }
                }
                return mLicensed.Value;
            }
        }

        public override bool IsMinimumDocxVersionInstalled(Dialog owner)
        {
            return Licensed;
        }

        public override bool IsMinimumWordMLVersionInstalled(Dialog owner)
        {
            return Licensed;
        }
    }
}
