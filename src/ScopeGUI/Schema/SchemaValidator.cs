namespace ScopeGUI
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;
    using System.Threading;
    
    /// <summary>
    /// a validator class for xml schema
    /// </summary>
    public class SchemaValidator
    {
        /// <summary>
        /// Xml Document
        /// </summary>
        private readonly XmlDocument xmlDocument;

        /// <summary>
        /// Xml Schema File
        /// </summary>
        private readonly string xmlSchemaFile;

        /// <summary>
        /// If true Document is InValid as per the schema
        /// </summary>
        private bool isInValid;

        /// <summary>
        /// validation events
        /// </summary>
        private Collection<ValidationEventArgs> validationErrors;

        /// <summary>
        /// Initializes a new instance of the <see cref="SchemaValidator"/> class.
        /// </summary>
        /// <param name="xmlDocument">XmlDocument for validation</param>
        /// <param name="xmlSchemaFile">Schema file for validation</param>
        public SchemaValidator(XmlDocument xmlDocument, string xmlSchemaFile)
        {
            this.xmlDocument = xmlDocument;
            this.xmlSchemaFile = xmlSchemaFile;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SchemaValidator"/> class.
        /// </summary>
        /// <param name="xmlFile">Xml file for validation</param>
        /// <param name="xmlSchemaFile">Schema file for validation</param>
        public SchemaValidator(string xmlFile, string xmlSchemaFile)
        {
            this.xmlDocument = new XmlDocument();
            // Without a resolver, loading does not fetch external DTDs or entities that the file
            // refers to.
            this.xmlDocument.XmlResolver = null;
            this.xmlDocument.Load(xmlFile);

            this.xmlSchemaFile = xmlSchemaFile;
        }

        /// <summary>
        /// validate the schema 
        /// </summary>
        /// <returns>Returns If schema not valid returns true</returns>
        public bool Validate()
        {
            var sc = new XmlSchemaSet();
            // A null target namespace makes the set take it from the schema's own targetNamespace
            // attribute.
            sc.Add(null, this.xmlSchemaFile);

            var eventHandler = new ValidationEventHandler(this.ValidationHandler);

            // The list is only created by the first validation event, so it may still be null
            // here; clearing it keeps errors from an earlier run out of this one.
            if (validationErrors != null)
            {
                validationErrors.Clear();
            }

            // Only the handler sets this back to true, and only for Error severity.
            this.isInValid = false;

            this.xmlDocument.Schemas.Add(sc); 
            // With a handler given, each warning or error goes to it instead of being thrown.
            this.xmlDocument.Validate(eventHandler);
            Thread.Sleep(100);
            // True means at least one error was reported, the opposite of "is valid".
            return this.isInValid;
        }

        /// <summary>
        /// validation handle for invalid schema
        /// </summary>
        /// <param name="sender">Object of sender</param>
        /// <param name="validationArgs">Validation arguments</param>
        private void ValidationHandler(object sender, ValidationEventArgs validationArgs)
        {
            if (validationErrors == null)
            {
                validationErrors = new Collection<ValidationEventArgs>();
            }

            // Warnings are logged below but never make the document invalid.
            if (validationArgs.Severity == XmlSeverityType.Error)
            {
                validationErrors.Add(validationArgs);
                this.isInValid = true;
            }

            // The relative path puts the log in the current working directory; every event,
            // warning or error, appends one block.
            using (StreamWriter streamWriter = File.AppendText("SchemaValidation.log"))
            {
                streamWriter.WriteLine(DateTime.Now.ToString());
                streamWriter.WriteLine("SOURCE : " + validationArgs.Exception.SourceUri);
                streamWriter.WriteLine(validationArgs.Severity + ": " + validationArgs.Message);
                streamWriter.WriteLine("--------------------------------------------");
            }
        }
    }
}
