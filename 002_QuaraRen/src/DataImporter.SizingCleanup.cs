using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using FluentValidation;
using QuaraRen.Data.Domain;

namespace QuaraRen
{
    public partial class DataImporter
    {
        /// <summary>
        /// Deletes every project that has at least one valve sizing matching the predicate,
        /// together with all of that project's sizings and their cases, not only the matching ones.
        /// </summary>
        private void RemoveProjects(VelbevoEntities context, Expression<Func<ValveSizing, bool>> predicate)
        {
            // remove if there
            var projects =
                from p1 in context.Projects
                where p1.ValveSizings.AsQueryable().Any(predicate)
                select p1;
            var save = false;
            // ToArray materializes the query and each child collection first, so removing entities
            // never modifies a collection that is being enumerated.
            foreach (var project in projects.ToArray())
            {
                if (logCallback != null)
                {
                    logCallback(string.Format("RasterGraphCore {0}", project.Name));
                }
                foreach (var valveSizing in project.ValveSizings.ToArray())
                {
                    // Cases go before their sizing, and sizings before their project, so no
                    // dependent row is left pointing at a removed parent.
                    foreach (var @case in valveSizing.ValveSizingCases.ToArray())
                    {
                        context.ValveSizingCases.Remove(@case);
                    }
                    context.ValveSizings.Remove(valveSizing);
                }
                context.Projects.Remove(project);
                save = true;
            }
            // SaveChanges runs only when at least one project was removed.
            if (save)
            {
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Marks every valve sizing matching the predicate, with its cases, for deletion. Nothing
        /// is saved here; the caller's SaveChanges writes the deletes.
        /// </summary>
        private void DeleteValveSizings(VelbevoEntities context, Expression<Func<ValveSizing, bool>> predicate)
        {
            foreach (var valveSizing in context.ValveSizings.Where(predicate).ToArray())
            {
                foreach (var @case in valveSizing.ValveSizingCases.ToArray())
                {
                    context.ValveSizingCases.Remove(@case);
                }
                context.ValveSizings.Remove(valveSizing);
            }
        }

        /// <summary>
        /// Repoints every valve sizing matching the predicate to no pipe: the upstream and
        /// downstream pipe sizes and schedules are cleared. Nothing is saved here.
        /// </summary>
        private void UpdateValveSizings(VelbevoEntities context, Expression<Func<ValveSizing, bool>> predicate)
        {
            foreach (var valveSizing in context.ValveSizings.Where(predicate).ToArray())
            {
                valveSizing.UpstreamPipeNominalSize = null;
                valveSizing.UpstreamPipeScheduleName = null;
                valveSizing.DownstreamPipeNominalSize = null;
                valveSizing.DownstreamPipeScheduleName = null;
            }
        }
    }
}
