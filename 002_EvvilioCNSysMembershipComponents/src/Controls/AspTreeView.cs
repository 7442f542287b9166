/*
 * Renders a nested tree as HTML, one table per node, holding connector images, an optional
 * checkbox, an icon, the text, and links that call page script functions (move, edit,
 * setChildPrivileges, sort, del, check). AspTreeView keeps its top-level AspTreeNodeCollection in
 * view state, so the whole serializable tree travels with the page. At render time it hangs those
 * nodes under a private root at depth -1 and calls Render on it, which recurses depth-first. One
 * list of depths is shared by the whole recursion; it tells GetSpace which indent columns stay
 * blank because the last child there is being drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evvilio.CN.SysMembership.Components.Controls
{
    [Serializable]
    public class AspTreeNode
    {
        /// <summary>
        /// Child nodes; a node with none is a leaf and renders only its own row.
        /// </summary>
        public AspTreeNodeCollection Nodes;

        private string _Text;
        private string _Value;        
        private string _Path;
        private string _NodeTextColor;

        /// <summary>
        /// File name only; Render prefixes it with the tree's image folder.
        /// </summary>
        private string _NodeIcon = "li.gif";

        private bool _ShowSubPrivilegesOperation = true;
        private bool _ShowSort = true;
        private bool _ShowEdit = true;
        private bool _ShowMove = true;
        private bool _ShowCheckBox = true;
        private bool _ShowDeleteButton = true;

        public AspTreeNode()
        {
            Nodes = new AspTreeNodeCollection();
        }

        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        public string NodeIcon
        {
            get { return _NodeIcon; }
            set { _NodeIcon = value; }
        }

        public bool IsLeaf
        {
            get { return Nodes.Count == 0; }
        }

        public bool ShowSubPrivilegesOperation
        {
            get { return _ShowSubPrivilegesOperation; }
            set { _ShowSubPrivilegesOperation = value; }
        }

        public bool ShowSort
        {
            get { return _ShowSort; }
            set { _ShowSort = value; }
        }

        public bool ShowEdit
        {
            get { return _ShowEdit; }
            set { _ShowEdit = value; }
        }

        public bool ShowMove
        {
            get { return _ShowMove; }
            set { _ShowMove = value; }
        }

        public bool ShowCheckBox
        {
            get { return _ShowCheckBox; }
            set { _ShowCheckBox = value; }
        }

        public bool ShowDeleteButton
        {
            get { return _ShowDeleteButton; }
            set { _ShowDeleteButton = value; }
        }

        public string NodeTextColor
        {
            get { return _NodeTextColor; }
            set { _NodeTextColor = value; }
        }

        /// <summary>
        /// Writes this node's row, then a div around its children, recursing into each child with a
        /// depth one greater. The checkbox, sub-privilege and delete links need both the
        /// control-level argument and this node's own flag to be true. The move, edit and sort
        /// links depend only on the node's flags.
        /// </summary>
        public void Render
        (
            HtmlTextWriter output,
            string ctrlUniqueID,
            bool isLastOneOfGroup,
            int depth,            
            List<int> flags,
            bool showSubPrivilegesOperation,
            bool showDeleteButton,
            bool showCheckBox
        )
        {
            // Depth -1 marks the synthetic root made by AspTreeView: it draws no row, only its
            // children, which get depth 0 and so no indent cells.
            bool isRootNode = depth == -1;
            if (!isRootNode) //非根节点
            {
                // The caller must build flags in parent-first order, because GetSpace uses them to
                // pick indent images.
                string space = AspTreeHelper.GetSpace(depth, isLastOneOfGroup, flags);
                // Text is HTML-encoded for display. Value goes through ScriptArg because it is
                // placed inside single-quoted script strings within double-quoted attributes.
                string nodeText = HttpUtility.HtmlEncode(Text);
                string valueArg = ScriptArg(Value);

                //开始
                System.Text.StringBuilder sbNode = new System.Text.StringBuilder();
                sbNode.AppendLine("<table onmouseover=\"this.className='mouseover';\" onmouseout=\"this.className='mouseout';\" cellpadding=\"0\" cellspacing=\"0\" style=\"width:100%;\">");
                sbNode.AppendLine("<tr>");
                sbNode.AppendLine(space);
                sbNode.AppendLine("<td style=\"white-space:nowrap;text-align:left;\">");

                //复选框
                if (showCheckBox)
                {
                    if (ShowCheckBox)
                    {
                        // Commas in Path become underscores in the id; e.g. control id "tree1" and
                        // Path "1,5,9" give id "tree1_1_5_9_chkbox". All boxes share the name
                        // ctrlUniqueID + "_chkbox", so a postback returns every checked Value
                        // under that one name.
                        string subPath = string.IsNullOrEmpty(Path) ? "" : Path.Replace(",", "_") + "_";
                        string cbName = ctrlUniqueID + "_chkbox";
                        string cbId = ctrlUniqueID + "_" + subPath + "chkbox";
                        sbNode.AppendLine("<input type='checkbox' name='" + cbName + "' id='" + HttpUtility.HtmlAttributeEncode(cbId) + "' value='" + HttpUtility.HtmlAttributeEncode(Value) + "' onclick=\"check('" + ScriptArg(Path) + "');\" />");
                    }
                }

                if (!string.IsNullOrEmpty(NodeTextColor))
                {
                    // The colour goes into the style attribute exactly as given, so it must
                    // already be a CSS colour value.
                    nodeText = "<span style='color:" + NodeTextColor + ";'>" + nodeText + "</span>";
                }
                //node Text
                sbNode.AppendLine("    <img src='../Images/Controls/AspTreeView/" + NodeIcon + "' align='absmiddle' border='0'/>" + nodeText);

                //右操作
                sbNode.AppendLine("</td>");
                sbNode.AppendLine("<td style=\"white-space:nowrap;text-align:right;padding-right:20px;\">");

                //转移动态节点
                if (ShowMove)
                {
                     sbNode.AppendLine("<a href=\"javascript:move('" + valueArg + "');\"><img src='../Images/Controls/AspTreeView/move.gif' align='absmiddle' border='0' alt='转移'/></a>&nbsp;");
                }
                //编辑动态节点
                if (ShowEdit)
                {
                     sbNode.AppendLine("<a href=\"javascript:edit('" + valueArg + "');\"><img src='../Images/Controls/AspTreeView/edit.gif' align='absmiddle' border='0' alt='编辑'/></a>&nbsp;");
                }
                //树中所有节点都可批量设置页面/按钮功能权限
                if (showSubPrivilegesOperation)
                {
                    if (ShowSubPrivilegesOperation)
                    {
                        sbNode.AppendLine("<a href=\"javascript:setChildPrivileges('" + valueArg + "');\"><img src='../Images/Controls/AspTreeView/config.gif' align='absmiddle' border='0' alt='设置页面/按钮权限'/></a>&nbsp;");
                    }
                }
                //排序动态节点
                if (ShowSort)
                {
                    sbNode.AppendLine("<a href=\"javascript:sort('" + valueArg + "');\"><img src='../Images/Controls/AspTreeView/sort.gif' align='absmiddle' border='0' alt='排序'/></a>&nbsp;");
                }
                if (showDeleteButton)
                {
                    if (ShowDeleteButton)
                    {
                        sbNode.AppendLine("<a href=\"javascript:del('" + valueArg + "');\"> <img src='../Images/Controls/AspTreeView/del.gif' align='absmiddle' border='0' alt='删除'/></a>&nbsp;");
                    }
                }                
                sbNode.AppendLine("</td>");

                //结束
                sbNode.AppendLine("</tr>");

                sbNode.AppendLine("</table>");

                //输出
                output.WriteLine(sbNode.ToString());
            }

            if (Nodes.Count == 0)
            {
                return;
            }

            if (!IsLeaf)
            {
                //当前节点表示一个组（文件夹） 开始
                string subPath = string.IsNullOrEmpty(Path) ? "" : Path.Replace(",", "_") + "_";
                // Example: Path "1,5" and Value "9" under control "tree1" give "tree1_1_5_9". The
                // root's block is "tree1_0", since its Path is empty and its Value is "0".
                string blockId = ctrlUniqueID + "_" + subPath + Value;

                output.WriteLine("<div id=\"" + HttpUtility.HtmlAttributeEncode(blockId) + "\" style=\"display:block;border:solid 0px red;padding:0px;\">");
            }

            for (int i = 0; i < Nodes.Count; i++)
            {
                bool last = false;

                // Only the final child is drawn with an lcorner, and only it pushes its parent's
                // depth onto flags.
                if (i == Nodes.Count - 1)
                {
                    last = true;
                }

                int nextDepth = depth + 1;

                // While the last child's rows are drawn, this depth is recorded so that they draw
                // blank space instead of a vertical line at this column; it is removed after them.
                if (last)
                {
                    flags.Add(depth);
                }

                // The same flags list is passed down, so entries added by ancestors stay visible
                // to every descendant row.
                Nodes[i].Render(output, ctrlUniqueID, last, nextDepth, flags, showSubPrivilegesOperation, showDeleteButton, showCheckBox);
            }
            // List.Remove drops one matching entry, returning the list to what the parent saw
            // before this loop.
            flags.Remove(depth);

            if (!IsLeaf)
            {
                //当前节点表示一个组（文件夹） 结束
                output.WriteLine("</div>");
            }
        }

        private static string ScriptArg(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(value).Replace("%", "\\u0025"));
        }
    }

    /// <summary>
    /// Typed list of child nodes, marked serializable because AspTreeView keeps it in view state.
    /// </summary>
    [Serializable]
    public class AspTreeNodeCollection : CollectionBase
    {
        public AspTreeNode this[int index]
        {
            get
            {
               return  (AspTreeNode)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        public int Add(AspTreeNode instance)
        {
            // Returns the index where the node was placed, which is the count before adding.
            return List.Add(instance);
        }

        public int IndexOf(AspTreeNode instance)
        {
            return List.IndexOf(instance);
        }

        public void Insert(int index, AspTreeNode instance)
        {
            List.Insert(index, instance);
        }

        public void Remove(AspTreeNode instance)
        {
            List.Remove(instance);
        }

        public bool Contains(AspTreeNode instance)
        {
            return List.Contains(instance);
        }

        public int Count
        {
            get
            {
                return List.Count;
            }
        }
    }
    
    /// <summary>
    /// Web control that owns the tree; its ClientID is the prefix for every checkbox name, checkbox
    /// id and block id it writes.
    /// </summary>
    [ToolboxData("<{0}:AspTreeView runat=\"server\" id=\"aspTreeView1\" ></{0}:AspTreeView>")]
    public class AspTreeView : WebControl
    {
        /// <summary>
        /// Synthetic root that is never shown; it only starts the recursion over the top-level
        /// nodes.
        /// </summary>
        private AspTreeNode rootNode = new AspTreeNode();

        public AspTreeNodeCollection Nodes
        {
            get
            {
                // Returns null until OnInit has created the collection for a page whose view state
                // had none.
                return (AspTreeNodeCollection)ViewState["AspTreeNodeCollection"];
            }
            set
            {
                ViewState["AspTreeNodeCollection"] = value;
            }
        }

        public bool ShowSubPrivilegesOperation
        {
            get
            {
                // The three display switches default to false when never set.
                object val = ViewState["ShowSubPrivilegesOperation"];
                if (val == null)
                {
                    return false;
                }
                return (bool)val;
            }
            set { ViewState["ShowSubPrivilegesOperation"] = value; }
        }

        //当前是否显示复选框
        public bool ShowCheckBox
        {
            get
            {
                object val = ViewState["ShowCheckBox"];
                if (val == null)
                {
                    return false;
                }
                return (bool)val;
            }
            set { ViewState["ShowCheckBox"] = value; }
        }

        //当前是否显示DeleteButton
        public bool ShowDeleteButton
        {
            get
            {
                object val = ViewState["ShowDeleteButton"];
                if (val == null)
                {
                    return false;
                }
                return (bool)val;
            }
            set { ViewState["ShowDeleteButton"] = value; }
        }

        //复选框的共同name属性值
        public string CheckBoxName
        {
            // Matches the name Render gives every checkbox, because RenderContents passes ClientID
            // as the id prefix; reading this name from the posted form yields the checked values.
            get { return this.ClientID + "_chkbox"; }
        }

        protected override void OnInit(EventArgs e)
        {
            if (Nodes == null)
            {
                Nodes = new AspTreeNodeCollection();
                // Set before view state tracking starts, so it is marked dirty to be saved with
                // the nodes added later.
                ViewState.SetItemDirty("AspTreeNodeCollection", true);
            }
            // The root's Value shows up only in the id of the div that wraps the top-level nodes.
            rootNode.Text = "根";
            rootNode.Value = "0";

            base.OnInit(e);
        }

        protected override void RenderContents(HtmlTextWriter output)
        {
            // An empty tree writes nothing at all, not even the wrapping div.
            if (Nodes.Count == 0)
            {
                return;
            }

            //把当前要显示的树放入rootNode的node集合中
            foreach (AspTreeNode node in Nodes)
            {
                // The collection's node objects themselves become the root's children; they are
                // not copied.
                rootNode.Nodes.Add(node);
            }
            //根结点的层级
            int rootDepth = -1;
            // Starts empty; Render adds and removes depths as it goes.
            List<int> listInt = new List<int>();
            //是否是兄弟节点的最后一个
            bool lastOneOfGroup = true;
            
            //进入递归
            rootNode.Render(output, this.ClientID, lastOneOfGroup, rootDepth, listInt, ShowSubPrivilegesOperation, ShowDeleteButton, ShowCheckBox);
        }
    }

    internal class AspTreeHelper
    {
        /// <summary>
        /// Builds depth cells, each 20px wide. The last column holds cross.gif, or lcorner.gif when
        /// the node is the last of its siblings. Each earlier column i holds line.gif unless i is
        /// in flags, which leaves it blank. Example: A at depth 0 has one child B, and B has child
        /// C. C at depth 2 gets a blank at column 0, because A added 0 when drawing its last child
        /// B, and a corner at column 1.
        /// </summary>
        public static string GetSpace(int depth, bool isLastOneOfGroup, List<int> flags)
        {
            string spaceHTML = string.Empty;

            //计算节点应当缩进多少
            for (int i = 0; i < depth; i++)
            {
                string img = string.Empty;
                //决定是否绘制转角
                if (i + 1 == depth)
                {
                    // Leaves and groups alike: the last one among its siblings (or a sole child) gets
                    // an lcorner.
                    if (isLastOneOfGroup)
                    {
                        img = "lcorner.gif";
                    }
                    else
                    {
                        img = "cross.gif";
                    }
                }
                else
                {
                    //决定是否绘制空白
                    if (flags.Contains(i))
                    {
                        img = "";
                    }
                    else
                    {
                        img = "line.gif";
                    }
                }
                if (string.IsNullOrEmpty(img))
                {
                    spaceHTML += "<td style=\"width:20px;height:1px\"><div style=\"width:20px;height:1px\"></div></td>";
                }
                else
                {
                    spaceHTML += "<td style=\"width:20px;height:1px\"><div style=\"width:20px;height:1px\"><img src=\"../Images/Controls/AspTreeView/" + img + "\" alt=\"\" /></div></td>";
                }

            }

            return spaceHTML;
        }
    }
}
