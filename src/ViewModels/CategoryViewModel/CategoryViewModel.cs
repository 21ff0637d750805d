/*
 * Models a tree of selectable categories, each node linked to its parent and a set of children,
 * plus a plain id-and-description pair for category groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Application.ViewModels.CategoryViewModel
{
    public class CategoryViewModel
    {
        public int Id { get; set; }
        public bool IsExpanded { get; set; }
        public bool Checked { get; set; }
        public CategoryViewModel Parent { get; set; }

        /// <summary>
        /// True only when some but not all children are checked: with three children and one
        /// checked, 1 is above 0 and below 3; none, all, or no children give false.
        /// </summary>
        public bool HasPartialChildSelection()
        {
            int selectedChildCount = Children.Where(c => c.Checked).Count();
            return Children.Count() > 0 && selectedChildCount > 0 &&  selectedChildCount < Children.Count();
        }
        public string Code { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string GroupId { get; set; } = string.Empty;
        public HashSet<CategoryViewModel> Children { get; set; } = new HashSet<CategoryViewModel>();

    }
    public class CpvCategoryGroupViewModel
    {

        public string Id { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
    }
}
