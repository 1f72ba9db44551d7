// Stand-in for Syncfusion.XlsIO over NPOI: the engine, the application and its workbook list.

using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Syncfusion.XlsIO
{
    public interface IApplication
    {
        /// <summary>
        /// Format of the workbooks made by Workbooks.Create.
        /// </summary>
        ExcelVersion DefaultVersion { get; set; }

        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Open(Stream stream);

        /// <summary>
        /// The version is not trusted: the format is detected from the content.
        /// </summary>
        IWorkbook Open(Stream stream, ExcelVersion version);

        /// <summary>
        /// A new workbook with that many empty sheets, in the format of DefaultVersion.
        /// </summary>
        IWorkbook Create(int numberOfSheets);
    }

    public class ExcelEngine : IDisposable
    {
        private readonly Application application = new Application();

        public IApplication Excel
        {
            get
            {
                return application;
            }
        }

        public void Dispose()
        {
            application.CloseAll();
        }
    }

    internal sealed class Application : IApplication, IWorkbooks
    {
        private readonly List<Workbook> openWorkbooks = new List<Workbook>();

        public ExcelVersion DefaultVersion { get; set; } = ExcelVersion.Xlsx;

        public IWorkbooks Workbooks
        {
            get
            {
                return this;
            }
        }

        public IWorkbook Open(Stream stream)
        {
            // The content is buffered so that NPOI neither moves nor closes the caller's stream.
            MemoryStream buffer = new MemoryStream();
            stream.CopyTo(buffer);
            buffer.Position = 0;
            return Track(new Workbook(this, WorkbookFactory.Create(buffer)));
        }

        public IWorkbook Open(Stream stream, ExcelVersion version)
        {
            return Open(stream);
        }

        public IWorkbook Create(int numberOfSheets)
        {
            NPOI.SS.UserModel.IWorkbook created = DefaultVersion == ExcelVersion.Excel97to2003
                ? new HSSFWorkbook()
                : new XSSFWorkbook();
            for (int i = 1; i <= numberOfSheets; i++)
            {
                created.CreateSheet("Sheet" + i);
            }
            return Track(new Workbook(this, created));
        }

        internal void Forget(Workbook workbook)
        {
            openWorkbooks.Remove(workbook);
        }

        internal void CloseAll()
        {
            foreach (Workbook workbook in openWorkbooks.ToArray())
            {
                workbook.Close();
            }
        }

        private Workbook Track(Workbook workbook)
        {
            openWorkbooks.Add(workbook);
            return workbook;
        }
    }
}
