/*
 * A flat row for project lists, plus a query extension that projects Project entities onto it, so
 * the query reads only the listed columns, counts valve sizings and joins the agent's first and
 * last names with a space inside the query.
 */
using System;
using System.Linq;
using QuaraRen.Data.Domain;

namespace MelveVo.ViewModel
{
    public class ProjectSearchResult
    {
        public int ProjectID { get; set; }
        public string ProjectName { get; set; }
        public DateTime? ProjectDate { get; set; }
        /// <summary>
        /// ToLocalTime treats a value of unspecified kind as UTC, so the stored date is shown in
        /// local time; null stays null.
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

    public static class ProjectSearchResultExt
    {
        /// <summary>
        /// Turns a project query into a query of search results, so only these columns are read.
        /// </summary>
        public static IQueryable<ProjectSearchResult> ToProjectSearchResults(this IQueryable<Project> projects)
        {
            return projects.Select(p => new ProjectSearchResult
            {
                ProjectID = p.ProjectID,
                ProjectName = p.Name,
                ProjectDate = p.CreatedDate,
                QuoteReference = p.QuoteReference,
                ValveSizingCount = p.ValveSizings.Count(),
                CustomerName = p.Customer.Name,
                AgentName = p.Agent.FirstName + " " + p.Agent.LastName
            });
        }
    }
}
