using System;
using System.Globalization;
using System.IO;
using System.Xml;
using MireRa.Office.Runtime.Interop;

namespace MireRa.Office.Applications
{
    /// <summary>
    /// Provides access to data about a solution that is stored in unmanaged code.
    /// </summary>
    internal sealed class SolutionMetadata : IDisposable
    {
        #region Private Fields

        private bool disposed;
        private ISolutionMetadata metadata;

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets the unique key for the solution.
        /// </summary>
        internal string Key
        {
            get
            {
                CheckDisposed();
                return this.metadata.MetadataKey;
            }
        }

        /// <summary>
        /// Gets the solution ID.
        /// </summary>
        internal string SolutionID
        {
            get
            {
                CheckDisposed();
                return this.metadata.SolutionID;
            }
        }

        /// <summary>
        /// Gets the customization ID.
        /// </summary>
        internal string CustomizationID
        {
            get
            {
                CheckDisposed();
                return this.metadata.CustomizationID;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the solution is local.
        /// </summary>
        internal bool IsLocal
        {
            get
            {
                // A missing value reads as false.
                return GetValue<bool?>("vstolocal") ?? false;
            }

            private set
            {
                this.SetValue("vstolocal", value);
            }
        }

        /// <summary>
        /// Gets or sets the URI of the solution.
        /// </summary>
        internal Uri LocationUri
        {
            get
            {
                Uri value;

                // A missing value gives null because TryCreate fails on a null string. Relative
                // URIs are accepted as well as absolute ones.
                return Uri.TryCreate(
                    GetValue<string>("locationUri"), UriKind.RelativeOrAbsolute, out value)
                    ? value
                    : null;
            }

            private set
            {
                this.SetValue("locationUri", value == null ? null : value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the load behavior for a COM add-in.
        /// </summary>
        internal int LoadBehavior
        {
            get
            {
                return this.GetIntValue("loadBehavior");
            }

            private set
            {
                this.SetIntValue("loadBehavior", value);
            }
        }

        /// <summary>
        /// Gets or sets the add-in name for a COM add-in.
        /// </summary>
        internal string AddInName
        {
            get
            {
                return this.GetValue<string>("addInName");
            }

            private set
            {
                this.SetValue("addInName", value);
            }
        }

        /// <summary>
        /// Gets or sets the friendly name of the solution.
        /// </summary>
        internal string FriendlyName
        {
            get
            {
                return this.GetValue<string>("friendlyName");
            }

            private set
            {
                this.SetValue("friendlyName", value);
            }
        }

        /// <summary>
        /// Gets or sets the description of the solution.
        /// </summary>
        internal string Description
        {
            get
            {
                return this.GetValue<string>("description");
            }

            private set
            {
                this.SetValue("description", value);
            }
        }

        /// <summary>
        /// Gets or sets the compatible frameworks.
        /// </summary>
        internal string CompatibleFrameworks
        {
            get
            {
                return this.GetValue<string>("compatibleFrameworks");
            }

            private set
            {
                this.SetValue("compatibleFrameworks", value);
            }
        }

        /// <summary>
        /// Gets or sets the Microsoft Office application that is associated with the solution.
        /// </summary>
        internal OfficeApplication OfficeApplication
        {
            get
            {
                return this.GetEnumValue<OfficeApplication>("officeApplication");
            }

            private set
            {
                this.SetEnumValue<OfficeApplication>("officeApplication", value);
            }
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SolutionMetadata"/> class.
        /// </summary>
        /// <param name="deploymentManifest">The URI of the deployment manifest.</param>
        internal SolutionMetadata(Uri deploymentManifest)
        {
            // Every property reads and writes through this object, so a null manifest URI throws
            // here before anything else runs.
            this.metadata =
                VSTOEENativeMethods.GetSolutionMetadata(deploymentManifest.ToString());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SolutionMetadata"/> class.
        /// </summary>
        /// <param name="deploymentManifest">The URI of the deployment manifest.</param>
        /// <param name="isLocal">A value indicating whether the solution is local.</param>
        internal SolutionMetadata(Uri deploymentManifest, bool isLocal)
            : this(deploymentManifest)
        {
            this.IsLocal = isLocal;
            this.LocationUri = deploymentManifest;

            string publicKeyValue;
            this.CompatibleFrameworks = ExtractCompatibleFrameworks(out publicKeyValue);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SolutionMetadata"/> class.
        /// </summary>
        /// <param name="deploymentManifest">The URI of the deployment manifest.</param>
        /// <param name="isLocal">A value indicating whether the solution is local.</param>
        /// <param name="officeApplication">The Office application.</param>
        /// <param name="loadBehavior">The load behavior.</param>
        /// <param name="addInName">The add-in name.</param>
        /// <param name="friendlyName">The friendly name.</param>
        /// <param name="description">The description.</param>
        /// <param name="publicKey">The public key</param>
        internal SolutionMetadata(
            Uri deploymentManifest,
            bool isLocal,
            out OfficeApplication officeApplication,
            out int loadBehavior,
            out string addInName,
            out string friendlyName,
            out string description,
            out string publicKey)
            : this(deploymentManifest)
        {
            // Extract runs first because the setters below store the values it returns through the
            // out parameters. It reads only the key, so it needs no stored values.
            this.Extract(
                out officeApplication,
                out loadBehavior,
                out addInName,
                out friendlyName,
                out description);

            this.IsLocal = isLocal;
            this.LocationUri = deploymentManifest;
            this.AddInName = addInName;
            this.FriendlyName = friendlyName;
            this.Description = description;
            this.LoadBehavior = loadBehavior;
            this.OfficeApplication = officeApplication;
            this.CompatibleFrameworks = ExtractCompatibleFrameworks(out publicKey);
        }

        ~SolutionMetadata()
        {
            Dispose(false);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Commits any changes to the solution.
        /// </summary>
        internal void Commit()
        {
            CheckDisposed();

            // Only commit if necessary to conserve system resources.
            if (this.metadata.IsDirty)
            {
                this.metadata.CommitChanges();
            }
        }

        /// <summary>
        /// Clears all values.
        /// </summary>
        internal void Clear()
        {
            CheckDisposed();
            this.metadata.Clear();
        }

        #endregion

        #region Private Methods

        private T GetValue<T>(string name)
        {
            // This check makes use after Dispose raise ObjectDisposedException instead of a
            // NullReferenceException on the released field.
            CheckDisposed();
            // The stored value is unboxed, so T must match the type the store holds. A null value
            // yields null for reference and nullable types but throws for non-nullable value
            // types.
            return (T)this.metadata.GetNamedValue(name);
        }

        private int GetIntValue(string name)
        {
            int value;
            // Values are kept as invariant-culture strings, so 3 is stored as "3" and reads back
            // as 3. A missing or non-numeric value reads as 0.
            return int.TryParse(
                this.GetValue<string>(name),
                NumberStyles.Integer,
                CultureInfo.InvariantCulture,
                out value) ? value : 0;
        }

        private TEnum GetEnumValue<TEnum>(string name) where TEnum : struct
        {
            TEnum enumValue;
            // An absent or unrecognised name yields default(TEnum). Numeric strings also parse,
            // even when they match no defined member.
            return Enum.TryParse(this.GetValue<string>(name) ?? string.Empty, out enumValue)
                ? enumValue : default(TEnum);
        }

        private void SetValue(string name, object value)
        {
            CheckDisposed();
            this.metadata.SetNamedValue(name, value);
        }

        private void SetIntValue(string name, int value)
        {
            this.SetValue(name, value.ToString(CultureInfo.InvariantCulture));
        }

        private void SetEnumValue<TEnum>(string name, TEnum value) where TEnum : struct
        {
            // ToString writes the member name, or the number when the value is undefined, and
            // GetEnumValue can parse either form back.
            this.SetValue(name, value.ToString());
        }

        private void CheckDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("SolutionMetadata");
            }
        }

        /// <summary>
        /// Because this is an explicit implementation, callers must go through IDisposable, for
        /// example with a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Only the disposing path touches the COM reference. The finalizer path leaves it to
            // its own runtime wrapper.
            if (disposing)
            {
                if (this.metadata != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.metadata);
                    // Clearing the field makes a second Dispose skip the release.
                    this.metadata = null;
                }

                this.disposed = true;
            }
        }

        private void Extract(out OfficeApplication officeApplication, out int loadBehavior, out string addInName, out string friendlyName, out string description)
        {

            var doc = new XmlDocument();
            // With no resolver set, external DTDs and entities are not fetched while the manifest
            // loads.
            doc.XmlResolver = null;
            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("asmv1", "urn:schemas-microsoft-com:asm.v1");
            nsmgr.AddNamespace("vstav3", "urn:schemas-microsoft-com:vsta.v3");
            nsmgr.AddNamespace("vstov4", "urn:schemas-microsoft-com:vsto.v4");

            // The application manifest is located beside the deployment manifest by replacing the
            // key's last extension, so the key must be a file path; for example
            // "C:\AddIns\Foo.vsto" becomes "C:\AddIns\Foo.exe.manifest".
            doc.Load(Path.ChangeExtension(this.metadata.MetadataKey, ".exe.manifest"));

            var xmlNode = doc.SelectSingleNode(
                "/asmv1:assembly/vstav3:addIn/vstav3:application/vstov4:customizations/vstov4:customization/vstov4:appAddIn",
                nsmgr);

            // A value that fails to parse leaves officeApplication as the enum's zero value and
            // loadBehavior as 0 without throwing. A missing element or attribute, however, makes
            // SelectSingleNode return null, and reading .Value then throws.
            Enum.TryParse(xmlNode.SelectSingleNode("@application").Value, out officeApplication);
            int.TryParse(xmlNode.SelectSingleNode("@loadBehavior").Value, out loadBehavior);
            addInName = xmlNode.SelectSingleNode("@keyName").Value;
            friendlyName = xmlNode.SelectSingleNode("vstov4:friendlyName/text()", nsmgr).Value;
            description = xmlNode.SelectSingleNode("vstov4:description/text()", nsmgr).Value;
        }

        private string ExtractCompatibleFrameworks(out string publicKey)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("asmv1", "urn:schemas-microsoft-com:asm.v1");
            nsmgr.AddNamespace("dsign", "http://www.w3.org/2000/09/xmldsig#");
            nsmgr.AddNamespace("co.v2", "urn:schemas-microsoft-com:clickonce.v2");

            doc.Load(this.metadata.MetadataKey);

            var xmlNode = doc.SelectSingleNode(
                "/asmv1:assembly/dsign:Signature/dsign:KeyInfo/dsign:KeyValue",
                nsmgr);

            // Only the markup inside KeyValue is returned, not the KeyValue element itself. A
            // manifest without a signature makes xmlNode null, and this line throws.
            publicKey = xmlNode.InnerXml;

            xmlNode = doc.SelectSingleNode(
                     "/asmv1:assembly/co.v2:compatibleFrameworks",
                     nsmgr);

            // The whole compatibleFrameworks element, tags included, is stored as a single string.
            return xmlNode.OuterXml;

        }

        #endregion
    }
}
