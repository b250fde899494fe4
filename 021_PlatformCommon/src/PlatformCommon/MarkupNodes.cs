using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.Types.PublicTypes;
using Mirilix.PDF.Annotations;
using Mirilix.Framework;
using Mirilix.Core.Utilities;

namespace PlatformCommon
{
    /// <summary>
    /// Holds the markup list as a flat list of sections, each section a tree of annotation nodes. A
    /// position is an IndexPath: a section index plus one row index per level below it.
    /// </summary>
    public class MarkupNodes : IMarkupListModel
    {
        #region Properties
 
        /// <summary>
        /// Private list of sections
        /// </summary>
        private List<ISectionNode> Nodes { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of MarkupNodes class
        /// </summary>
        public MarkupNodes()
        {
            Nodes = new List<ISectionNode>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the section at the specified index
        /// </summary>
        /// <param name="pIndex">the index to get</param>
        /// <returns>the section node</returns>
        public ISectionNode GetSection(int pIndex)
        {
            return Nodes[pIndex];
        }

        /// <summary>
        /// Returns the annotation node at a particular section and row combination
        /// </summary>
        /// <param name="pSection">the section index</param>
        /// <param name="pAnnotationIndex">the row index</param>
        /// <returns>the annotation node or null if it does not exist</returns>
        public IAnnotationNode GetAnnotationNode(int pSection, int pAnnotationIndex)
        {
            var sectionNode = Nodes[pSection];
            return sectionNode.Children[pAnnotationIndex] as IAnnotationNode;
        }

        /// <summary>
        /// Get a child annotation node at the specified path
        /// </summary>
        /// <param name="pPath">The index path</param>
        /// <returns>The child node at within the section node</returns>
        public IAnnotationNode GetChildNode(IndexPath pPath)
        {
            // Walks one level per row index, so an empty Rows list returns the section itself cast
            // to IAnnotationNode, which is null for a plain section. Any out-of-range index throws
            // rather than returning null.
            INode node = Nodes[pPath.Section];
            for (int i = 0; i < pPath.Rows.Count; i++)
            {
                node = node.Children[pPath.Rows[i]];
            }
            return node as IAnnotationNode;
        }

        /// <summary>
        /// Gets the parent of a child node
        /// </summary>
        /// <param name="pPath">the path to the child node</param>
        /// <returns>the parent node or null if the was no parent</returns>
        public INode GetParentFromPath(IndexPath pPath)
        {
            // Starts with parent and node both on the section, so a path with no rows returns the
            // section as its own parent.
            INode parent = GetSection(pPath.Section);
            INode node = parent;
            for (int i = 0; i < pPath.Rows.Count; i++)
            {
                // The parent is captured before stepping down, so after the loop it is the node
                // one level above the last row index.
                parent = node;
                node = node.Children[pPath.Rows[i]];
            }
            return parent;
        }

        /// <summary>
        /// Adds the section node
        /// </summary>
        /// <param name="pNode">the node to add</param>
        public void Add(ISectionNode pNode)
        {
            Nodes.Add(pNode);
        }

        /// <summary>
        /// Reverses the order of all sections
        /// </summary>
        public void Reverse()
        {
            Nodes.Reverse();
        }

        /// <summary>
        /// Gets the count of the sections
        /// </summary>
        /// <returns>the section count</returns>
        public int Count
        {
            get { return Nodes.Count; }
        }

        /// <summary>
        /// Sort all sections using the comparison
        /// </summary>
        /// <param name="pComparison">the comparison to use for sorting</param>
        public void Sort(Comparison<ISectionNode> pComparison)
        {
            Nodes.Sort(pComparison);
        }

        /// <summary>
        /// Finds a path which contains the specified annotation
        /// </summary>
        /// <param name="pAnnotation">the annotation to search for</param>
        /// <returns>the path to the annotation, or null if not found</returns>
        public IndexPath FindPath(Annotation pAnnotation, bool pGetGroupChild)
        {
            // A single list is shared across the whole recursive search. FindAnnotation pushes and
            // pops indices on it, so on success it holds exactly the rows to the match.
            List<int> path = new List<int>();

            for (int i = 0; i < Nodes.Count; i++)
            {
                INode lSection = Nodes[i];

                // When a section has no match, FindAnnotation has already popped every index it
                // pushed, so path is empty again before the next section is tried.
                if (FindAnnotation(pAnnotation, lSection, path, pGetGroupChild))
                {
                    return new IndexPath(i, path);
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a path which contains the specified annotation
        /// </summary>
        /// <param name="pAnnotation">the annotation to search for</param>
        /// <returns>the path to the annotation, or null if not found</returns>
        public IndexPath FindPath(IAnnotationNode pAnnotation, bool pGetGroupChild)
        {
            // A node without an annotation is searched for as null, which never matches because
            // null annotations are skipped.
            return FindPath(pAnnotation.Annotation, pGetGroupChild);
        }

        /// <summary>
        /// Recursive method for searching for an annotation
        /// </summary>
        /// <param name="pAnnotation">the annotation to search for</param>
        /// <param name="pNode">the current node being searched</param>
        /// <param name="pRows">the path to the annnotation</param>
        /// <returns>true if the annotation was found, or false if otherwise</returns>
        private bool FindAnnotation(Annotation pAnnotation, INode pNode, List<int> pRows, bool pGetGroupChild)
        {
            // Depth-first search in child order, so the first match in that order wins. With
            // duplicates, the lowest path is returned.
            for (int i = 0; i < pNode.Children.Count; i++)
            {
                IAnnotationNode node = pNode.Children[i] as IAnnotationNode;
                if (node != null)
                {
                    // If it's not a group child or group child is set to false, compare the annotations
                    if ((!pGetGroupChild || !(node is IGroupNode)) && node.Annotation != null && node.Annotation.Equals(pAnnotation))
                    {
                        pRows.Add(i);
                        return true;
                    }
                }

                // The index is pushed before recursing and popped if the subtree has no match, so
                // pRows always mirrors the current descent.
                pRows.Add(i);
                // The child itself is passed down, so children of a node that is not an
                // IAnnotationNode are still searched.
                if (FindAnnotation(pAnnotation, pNode.Children[i], pRows, pGetGroupChild))
                {
                    return true;
                }

                pRows.RemoveAt(pRows.Count - 1);
            }

            return false;
        }

        /// <summary>
        /// Gets all the section nodes that this class contains
        /// </summary>
        /// <returns>The section nodes</returns>
        public List<ISectionNode> GetNodes()
        {
            return Nodes;
        }

        /// <summary>
        /// Removes an annotation from its section. Only removes the annotation if it is a top level annotation.
        /// </summary>
        /// <param name="pAnnotation">The annotation to remove</param>
        public void RemoveAnnotation(Annotation pAnnotation)
        {
            // Searches with pGetGroupChild true, so group nodes are never the match. A group's
            // annotation is only found through a descendant.
            IndexPath path = FindPath(pAnnotation, true);
            if (path != null)
            {
                var section = Nodes[path.Section];
                // A single row means the match sits directly under the section.
                if (path.Rows.Count == 1)
                {
                    RemoveTopAnnotation(section, path.Row);
                }
                else
                {
                    INode parentNode = section;
                    INode node = section.Children[path.Row];

                    // Descends to the matched node while tracking its immediate parent. Removing a
                    // reply needs the parent's list, not the section's.
                    for (int i = 1; i < path.Rows.Count; i++)
                    {
                        parentNode = node;
                        node = node.Children[path.Rows[i]];
                    }

                    // If you're removing a reply, don't remove the parent annotation
                    if (node is IReplyNode)
                    {
                        // Only the reply is removed from its direct parent. The top-level entry
                        // and the section are kept even if that parent is left with no children.
                        parentNode.Children.RemoveAt(path.Rows[path.Rows.Count - 1]);
                    }
                    else
                    {
                        // Any deeper non-reply match removes the whole top-level row that contains
                        // it, not just the nested node.
                        RemoveTopAnnotation(section, path.Row);
                    }
                }
            }
        }

        /// <summary>
        /// Removes a top-level row. When the section becomes empty it is dropped too, so no empty
        /// section is left for CompareTo to sort on a null first child.
        /// </summary>
        private void RemoveTopAnnotation(ISectionNode pSection, int pRow)
        {
            pSection.Children.RemoveAt(pRow);
            if (pSection.Children.Count == 0)
            {
                Nodes.Remove(pSection);
            }
        }


        /// <summary>
        /// Adds in the specified annotation to the yet undetermined spot. If it is grouped, adds it to the 
        /// specified group parent.
        /// </summary>
        /// <param name="pAnnNode">The annotation node to add</param>
        /// <param name="pSelectedColumn">The column the markup list is being grouped by</param>
        /// <param name="pKey">This is set to string.Empty if not grouped, or to the section key if it is grouped</param>
        public void AddAnnotation(IAnnotationNode pAnnNode, AMarkupColumn pSelectedColumn, string pKey)
        {
            // Only annotations that are both grouped and a group child go under their group
            // parent. Everything else is placed in a section by pKey.
            if (pAnnNode.Annotation.IsGrouped && pAnnNode.Annotation.IsGroupedChild)
            {
                AnnotationMarkup parent = pAnnNode.GetGroupedParent();
                IndexPath path = FindPath(parent, true);
                // When the parent is missing or not in the tree, nothing is added and no error is
                // raised.
                if (parent != null && path != null)
                {
                    InsertChildNode(pAnnNode, path);
                }
            }
            else
            {
                // Sections are matched by Key with ordinal string equality. The first match wins
                // if keys repeat.
                ISectionNode section = Nodes.Find((match) =>
                {
                    return match.Key == pKey;
                });

                // section already exists
                if (section != null)
                {
                    section = Nodes.Find((match) =>
                    {
                        return match.Key == pKey;
                    });

                    // New annotations are appended to the end of an existing section. The
                    // section's own children are not re-sorted here.
                    section.Children.Add(pAnnNode);
                }
                // Section in does not already exist
                else
                {
                    List<INode> children = new List<INode>();
                    children.Add(pAnnNode);

                    // The factory builds the section, so the concrete ISectionNode type depends on
                    // the platform. Sections are then re-sorted because the new one was appended
                    // at the end.
                    section = (Mirilix.Framework.Redline.Factory as IPlatformCommonFactory).CreateSectionNode(children, pSelectedColumn, pKey);
                    Nodes.Add(section);

                    // Sections are ordered by each column's comparison of their first children,
                    // via SectionNode.CompareTo.
                    Nodes.Sort((x, y) =>
                    {
                        return x.CompareTo(y);
                    });
                }
            }
        }

        /// <summary>
        /// Sort the section nodes 
        /// </summary>
        public void Sort()
        {
            Nodes.Sort((x, y) =>
            {
                return x.CompareTo(y);
            });
        }

        /// <summary>
        /// Insert a child node into the main list based on the path to its parent
        /// </summary>
        /// <param name="pChildNode">The child node</param>
        /// <param name="pPathToParent">The path to the parent node</param>
        private void InsertChildNode(IAnnotationNode pChildNode, IndexPath pPathToParent)
        {
            // Starts at the top-level row and applies every row index except the last. The last
            // index is taken as the matched node itself and skipped, so the child is added to the
            // node above it.
            INode parentNode = Nodes[pPathToParent.Section].Children[pPathToParent.Row];
            // Example: a path with rows [2, 0, 1] descends to top row 2, then to its child 0, and
            // adds the new child there. The final index 1 is not followed.
            for (int i = 1; i < pPathToParent.Rows.Count - 1; i++)
            {
                parentNode = parentNode.Children[pPathToParent.Rows[i]];
            }

            parentNode.Children.Add(pChildNode);
        }

        #endregion
    }
}
