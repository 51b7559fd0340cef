// Stand-in for the UI framework's help service (Keysight.XFramework.Presentation.Hosts): help ids are
// read from CSV map files per view locator and resolved to a help page. No browser is started: the
// last page asked for is kept in ShownUrl.
namespace Keysight.XFramework.Presentation.Hosts
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Keysight.XFramework.Common;
    using Keysight.XFramework.Model.Common;

    public abstract class HelpManager : ServiceBase, IHelpService
    {
        private IViewModel m_lastViewModel;

        protected HelpManager(ServiceContext serviceContext) : base(serviceContext)
        {
            HelpIdMap = new Dictionary<string, HelpId>();
        }

        /// <summary>Help ids by view locator.</summary>
        protected Dictionary<string, HelpId> HelpIdMap { get; private set; }

        public string ShownUrl { get; private set; }

        public void ShowHelp()
        {
            if (m_lastViewModel != null)
            {
                ShowHelp(m_lastViewModel);
            }
        }

        public void ShowHelp(IViewModel viewModel)
        {
            m_lastViewModel = viewModel;
            LoadHelpIdsInternal(viewModel.ViewLocator);
            HelpId id;
            if (!HelpIdMap.TryGetValue(viewModel.ViewLocator.ToString(), out id))
            {
                id = new HelpId(0);
            }
            ShownUrl = ResolvePath(id);
        }

        protected T GetService<T>()
        {
            return ServiceContext.Get<T>();
        }

        protected virtual void LoadHelpIdsInternal(Locator locator)
        {
        }

        protected abstract string ResolvePath(HelpId id);

        /// <summary>
        /// Reads a comma-separated file into its rows; blank lines are skipped and a row with fewer
        /// than two columns is reported to <paramref name="onError"/>. Null when the file cannot be read.
        /// </summary>
        protected List<string[]> ProcessCsvFile(string path, Action<int, string> onError)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (Exception e)
            {
                onError(0, e.Message);
                return null;
            }

            List<string[]> rows = new List<string[]>();
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0)
                {
                    continue;
                }
                string[] row = lines[i].Split(',').Select(c => c.Trim()).ToArray();
                if (row.Length < 2)
                {
                    onError(i + 1, "expected two columns: " + lines[i]);
                    continue;
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>Adds the "locator,id" rows of a map file to <paramref name="map"/>.</summary>
        protected void LoadHelpIdMapFile(string path, Dictionary<string, HelpId> map, Action<int, string> onError)
        {
            List<string[]> rows = ProcessCsvFile(path, onError);
            if (rows == null)
            {
                return;
            }
            int line = 0;
            foreach (string[] row in rows)
            {
                line++;
                int id;
                if (!int.TryParse(row[1], out id))
                {
                    onError(line, "not a help id: " + row[1]);
                    continue;
                }
                map[row[0]] = new HelpId(id);
            }
        }

        /// <summary>Writes a map file for the measurement's locator with its current help id.</summary>
        protected void GenerateHelpFile(MeasurementViewModelBase measurement, string path)
        {
            string locator = measurement.ViewLocator.ToString();
            HelpId id;
            HelpIdMap.TryGetValue(locator, out id);
            File.WriteAllLines(path, new[] { locator + "," + (id == null ? 0 : id.Id) });
        }

        /// <summary>Writes to <paramref name="existingPath"/> the rows of <paramref name="updatePath"/>, each with the id that <paramref name="map"/> holds for it.</summary>
        protected void GenerateExistingHelpFile(string updatePath, string existingPath, Dictionary<string, HelpId> map, Action<int, string> onError)
        {
            List<string[]> rows = ProcessCsvFile(updatePath, onError);
            if (rows == null)
            {
                return;
            }
            File.WriteAllLines(existingPath, rows.Select(r =>
            {
                HelpId id;
                return r[0] + "," + (map.TryGetValue(r[0], out id) ? id.Id.ToString() : r[1]);
            }));
        }
    }
}
