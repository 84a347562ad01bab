using System;

namespace MelveVo.ViewModel
{
    public class ProjectSearchResult
    {
        public int ProjectID { get; set; }
        public string ProjectName { get; set; }
        public DateTime? ProjectDate { get; set; }
        /// <summary>
        /// ToLocalTime runs on every read and does not change ProjectDate. A null date stays null.
        /// A date of Unspecified kind is treated as UTC.
        /// </summary>
        public DateTime? ProjectDateLocal
        {
            get
            {
                DateTime? localDate = ProjectDate;
                if (localDate != null)
                    localDate = localDate.Value.ToLocalTime();
                return localDate;
            }
        }
        public string QuoteReference { get; set; }
        public int ValveSizingCount { get; set; }
        public string CustomerName { get; set; }
        public string AgentName { get; set; }
    }
}
