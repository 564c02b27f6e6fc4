/*
 * A WinForms tool that turns a SQL Server schema into Entity Framework Core source files. The
 * constructor loads named connection strings from DataSource.json into the data-source combo box.
 * Binding a source builds an MSSqlDBSchema and fills the table and view panels with one check box
 * per object. Generating reads the checked names back, looks them up in that same schema and
 * writes one entity class per object plus a DbContext into a new desktop folder. DBSchema is the
 * state these handlers share, so binding has to succeed before generation can run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using GenerateTool.DB;
using System.IO;

namespace GenerateTool
{
    public partial class Generate : Form
    {
        /// <summary>
        /// Stays null until a bind succeeds. A later failed bind keeps the previously bound schema,
        /// because the assignment inside the try never runs.
        /// </summary>
        MSSqlDBSchema DBSchema = null;

        public Generate()
        {
            InitializeComponent();

            // The file is read from the current working directory, which is not always the
            // executable's folder. When the file is missing, nothing is read or written and the
            // combo box stays empty.
            string path = Environment.CurrentDirectory + "\\DataSource.json";
            List<Tuple<string, string>> serializeData = new List<Tuple<string, string>>();
            if (File.Exists(path))
            {
                try
                {
                    using (StreamReader sr = new StreamReader(path))
                    {
                        // Each JSON entry is expected to have string "Key" (display name) and
                        // "Value" (connection string) members. A missing member or the wrong shape
                        // throws, which leads into the catch below.
                        var ser = new JavaScriptSerializer().Deserialize<List<dynamic>>(sr.ReadToEnd());
                        serializeData = ser.Select(s => new Tuple<string, string>((string)s["Key"], (string)s["Value"])).ToList();
                    }
                }
                catch
                {
                    // On any read or parse failure the file is overwritten with a single sample
                    // entry, so the user's file content is replaced. serializeData stays empty for
                    // this run.
                    MessageBox.Show("数据源读取失败,请查看DataSource.json文件");

                    using (StreamWriter sw = new StreamWriter(path))
                    {
                        sw.Write(new JavaScriptSerializer().Serialize(new List<dynamic>() {
                                        new{
                                            Key = "示例数据源",
                                            Value = "数据库连接"
                                        }
                                    }));
                    }
                }
            }
            foreach (var item in serializeData)
            {
                // The pair is swapped here, so Item1 holds the connection string and Item2 the
                // display name. DisplayMember and ValueMember below, and Determine_Click's use of
                // Item1, all depend on this order.
                CBDataSource.Items.Add(new Tuple<string, string>(item.Item2, item.Item1));
            }
            // DropDownList stops free typing, so SelectedItem is always one of the loaded tuples
            // or null.
            CBDataSource.DropDownStyle = ComboBoxStyle.DropDownList;

            if (CBDataSource.Items.Count > 0)
            {
                // Preselects the first entry only when one exists. With an empty list
                // SelectedIndex stays -1, which Determine_Click rejects.
                CBDataSource.SelectedIndex = 0;
                CBDataSource.DisplayMember = "Item2";
                CBDataSource.ValueMember = "Item1";
            }
        }

        private void Determine_Click(object sender, EventArgs e)
        {
            if (CBDataSource.SelectedIndex == -1)
            {
                MessageBox.Show("请先选择一个数据源");
                return;
            }

            try
            {
                // Item1 is the connection string because of the swap made in the constructor. Any
                // exception thrown while building the schema aborts the bind with a message, and
                // the panels are left unchanged.
                string contextConnectionString = (CBDataSource.SelectedItem as Tuple<string, string>).Item1;
                DBSchema = new MSSqlDBSchema(contextConnectionString);
            }
            catch (Exception)
            {
                MessageBox.Show("绑定数据源出错");
                return;
            }

            // Tables are sorted by name so that the check boxes lay out alphabetically.
            List<TableInfo> tableList = DBSchema.Tables.OrderBy(o => o.TableName).ToList();
            lblTable.Text = DBInfoHelper.ConvertDatabaseName(DBSchema.DatabaseName) + "表";
            // Controls are disposed, which also removes them, from the end backwards so the
            // remaining indexes stay valid while removing.
            for (int i = PTables.Controls.Count; i > 0; i--)
                PTables.Controls[i - 1].Dispose();
            // Check boxes are placed in a three-column grid, 280 px apart horizontally and 33 px
            // apart vertically. For example, i = 4 gives column 1 and row 1, which is position
            // (290, 43). Each box's Name is the raw table name, and BtnGenerate_Click reads it
            // back.
            for (int i = 0; i < tableList.Count; i++)
            {
                PTables.Controls.Add(new CheckBox
                {
                    TextAlign = ContentAlignment.TopLeft,
                    CheckAlign = ContentAlignment.TopLeft,
                    Name = tableList[i].TableName,
                    Text = tableList[i].TableName,
                    Location = new Point(i % 3 * 280 + 10, i / 3 * 33 + 10)
                });
            }

            // Views are shown the same way as tables, in their own panel with the same grid
            // layout.
            List<TableInfo> viewList = DBSchema.Views.OrderBy(o => o.TableName).ToList();
            lblView.Text = DBInfoHelper.ConvertDatabaseName(DBSchema.DatabaseName) + "视图";
            for (int i = PView.Controls.Count; i > 0; i--)
                PView.Controls[i - 1].Dispose();
            for (int i = 0; i < viewList.Count; i++)
            {
                PView.Controls.Add(new CheckBox
                {
                    TextAlign = ContentAlignment.TopLeft,
                    CheckAlign = ContentAlignment.TopLeft,
                    Name = viewList[i].TableName,
                    Text = viewList[i].TableName,
                    Location = new Point(i % 3 * 280 + 10, i / 3 * 33 + 10)
                });
            }

            MessageBox.Show("绑定成功");
        }

        //表全选
        private void BtnSelectAll_Click(object sender, EventArgs e)
        {
            // Only CheckBox children are touched, so any other control in the panel is ignored.
            foreach (var item in PTables.Controls)
            {
                if (item is CheckBox)
                    (item as CheckBox).Checked = true;
            }
        }

        //表全不选
        private void BtnNotAtAll_Click(object sender, EventArgs e)
        {
            foreach (var item in PTables.Controls)
            {
                if (item is CheckBox)
                    (item as CheckBox).Checked = false;
            }
        }

        //视图全选
        private void BtnSelectAllView_Click(object sender, EventArgs e)
        {
            foreach (var item in PView.Controls)
            {
                if (item is CheckBox)
                    (item as CheckBox).Checked = true;
            }
        }

        //视图全不选
        private void BtnNotAtAllView_Click(object sender, EventArgs e)
        {
            foreach (var item in PView.Controls)
            {
                if (item is CheckBox)
                    (item as CheckBox).Checked = false;
            }
        }

        //生成
        private void BtnGenerate_Click(object sender, EventArgs e)
        {
            // The checked names are gathered from the panels' check-box Name values, which
            // Determine_Click set to the schema's table and view names.
            List<string> tableNames = new List<string>();
            foreach (var item in PTables.Controls)
            {
                if (item is CheckBox && (item as CheckBox).Checked)
                    tableNames.Add((item as CheckBox).Name);
            }
            List<string> viewNames = new List<string>();
            foreach (var item in PView.Controls)
            {
                if (item is CheckBox && (item as CheckBox).Checked)
                    viewNames.Add((item as CheckBox).Name);
            }

            if (DBSchema == null)
            {
                MessageBox.Show("请先绑定数据源");
                return;
            }
            // A namespace is required only for a kind that has at least one selection. Table-only
            // or view-only generation therefore needs just its own namespace.
            if (tableNames.Any() && string.IsNullOrEmpty(txtNamespace.Text))
            {
                MessageBox.Show("请输入表命名空间");
                return;
            }
            if (viewNames.Any() && string.IsNullOrEmpty(txtNamespaceView.Text))
            {
                MessageBox.Show("请输入视图命名空间");
                return;
            }

            // Names are matched case-insensitively. Checked tables for which IsExistPrimaryKey is
            // false are dropped without any message, so they get neither a file nor a DbSet. Views
            // have no such filter.
            var tableList = DBSchema.Tables.Where(w => tableNames.Any(i => i.ToLower() == w.TableName.ToLower()) && w.IsExistPrimaryKey).ToList();
            var viewList = DBSchema.Views.Where(w => viewNames.Any(i => i.ToLower() == w.TableName.ToLower())).ToList();
            // The output folder is the desktop plus the converted database name plus a
            // seconds-resolution timestamp, so each run normally gets a fresh folder.
            string path = string.Format("{0}\\{1}{2}", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), DBInfoHelper.ConvertDatabaseName(DBSchema.DatabaseName), DateTime.Now.ToString("yyyyMMddHHmmss"));
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            foreach (var item in tableList)
            {
                // ColumnDic is indexed by the exact TableName taken from the schema's own list,
                // not by the user-entered text. The namespace is trimmed, but the base class and
                // usings are passed as typed.
                string entityClassStr = CreateTableOrViewClass(item, DBSchema.ColumnDic[item.TableName], txtNamespace.Text.Trim(), txtBaseClass.Text, false, txtTableUsing.Text);
                using (StreamWriter sw = new StreamWriter(string.Format("{0}\\{1}.cs", path, DBInfoHelper.ConvertTableName(item.TableName))))
                {
                    sw.Write(entityClassStr);
                }
            }
            foreach (var item in viewList)
            {
                // Views use their own namespace, base class and extra usings, and isView = true
                // suppresses the identity attribute.
                string entityClassStr = CreateTableOrViewClass(item, DBSchema.ColumnDic[item.TableName], txtNamespaceView.Text.Trim(), txtBaseClassView.Text, true, txtViewUsing.Text);
                using (StreamWriter sw = new StreamWriter(string.Format("{0}\\{1}.cs", path, DBInfoHelper.ConvertTableName(item.TableName))))
                {
                    sw.Write(entityClassStr);
                }
            }

            // The context class and file name come from the converted database name with "Context"
            // appended.
            string contextName = DBInfoHelper.ConvertDatabaseName(DBSchema.DatabaseName) + "Context";
            using (StreamWriter sw = new StreamWriter(string.Format("{0}\\{1}.cs", path, contextName)))
            {
                // The context is placed in the table namespace, or in the view namespace when no
                // table namespace is given. The view namespace is imported inside
                // CreateContextClass when it differs.
                sw.Write(CreateContextClass(tableList, viewList, contextName, string.IsNullOrEmpty(txtNamespace.Text.Trim()) ? txtNamespaceView.Text.Trim() : txtNamespace.Text.Trim(), txtNamespaceView.Text.Trim()));
            }

            // Files are written with StreamWriter's default encoding. Any I/O exception raised
            // above is not caught here.
            MessageBox.Show("文件已存放在桌面");
        }

        //EF实体类
        private string CreateTableOrViewClass(TableInfo table, IEnumerable<ColumnInfo> columnList, string entityNamespace, string baseClass, bool isView, string usingStr)
        {
            // Builds the source text of one entity class. It emits usings, the namespace, a class
            // summary from the descriptions, a [Table] attribute holding the raw name, then one
            // attributed property per column in the order columnList yields them.
            StringBuilder sb = new StringBuilder();

            if (!string.IsNullOrEmpty(usingStr))
            {
                // Extra usings are split on commas and trimmed. For example, "A.B, C" emits "using
                // A.B;" and "using C;" ahead of the fixed System usings.
                var items = usingStr.Split(new char[] { ',' });
                foreach (var item in items)
                {
                    sb.AppendLine("using " + item.Trim() + ";");
                }
            }

            sb.AppendLine("using System;");
            sb.AppendLine("using System.ComponentModel;");
            sb.AppendLine("using System.ComponentModel.DataAnnotations;");
            sb.AppendLine("using System.ComponentModel.DataAnnotations.Schema;");
            sb.AppendLine("");
            sb.AppendLine("namespace " + entityNamespace);
            sb.AppendLine("{");
            sb.AppendLine("    /// <summary>");
            foreach (var item in table.Descriptions)
            {
                sb.AppendLine("    /// " + item);
            }
            sb.AppendLine("    /// </summary>");
            sb.AppendLine("    [Table(\"" + table.TableName + "\")]");
            // The class name comes from ConvertTableName. A non-empty base class is appended as ":
            // Base" with no check of its contents.
            sb.AppendLine("    public class " + DBInfoHelper.ConvertTableName(table.TableName) + (string.IsNullOrEmpty(baseClass) ? "" : $": {baseClass}"));
            sb.AppendLine("    {");

            int columnIndex = 0;
            foreach (var item in columnList)
            {
                string typeNameValue = "";
                // DateTime columns are pinned to the SQL type datetime. String-valued enum columns
                // are mapped to varchar of the column length, for example Length 20 gives
                // varchar(20).
                if (item.ColumnType == "DateTime")
                {
                    typeNameValue = ", TypeName = \"datetime\"";
                }
                else if (item.EnumTypeInfo != null && item.EnumTypeInfo.IsStringValue)
                {
                    typeNameValue = $", TypeName = \"varchar({item.Length})\"";
                }

                // A blank line separates properties but is not placed before the first one.
                if (columnIndex > 0)
                    sb.AppendLine("");
                sb.AppendLine("        /// <summary>");
                foreach (var desc in item.Descriptions)
                    sb.AppendLine("        /// " + desc);
                sb.AppendLine("        /// </summary>");
                // Only the first description line goes into [Description]. Backslashes are doubled
                // before quotes are escaped, so the result stays a valid C# string literal.
                if (item.Descriptions.Any())
                    sb.AppendLine("        [Description(\"" + item.Descriptions.FirstOrDefault().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\")]");
                // [Key] is emitted only for single-column keys. Composite keys are declared in the
                // context through HasKey instead.
                if (!table.IsExistCompositePrimaryKey && item.IsPrimaryKey)
                    sb.AppendLine("        [Key]");
                if (item.IsIdentity && !isView)
                    sb.AppendLine("        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]");
                if (!item.IsAllowNull)
                    sb.AppendLine("        [Required]");
                // MaxLength is emitted only when ColumnType is exactly "string". String-valued
                // enums get their length through the Column TypeName instead.
                if (item.ColumnType == "string")
                    sb.AppendLine("        [MaxLength(" + item.Length + ")]");
                sb.AppendLine("        [Column(name: \"" + item.ColumnName + "\"" + typeNameValue + ")]");
                // C# forbids a member named the same as its enclosing type, so a column whose name
                // equals the class name gets a "1" suffix. The [Column] name above keeps the real
                // column name, which keeps the mapping intact.
                sb.AppendLine("        public " + item.ColumnType + (item.IsColumnTypeNullable ? "?" : "") + " " + (DBInfoHelper.ConvertTableName(table.TableName) == item.ColumnName ? $"{item.ColumnName}1" : item.ColumnName) + " { get; set; }");

                columnIndex++;
            }

            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }

        //EF上下文
        private string CreateContextClass(IEnumerable<TableInfo> tableList, IEnumerable<TableInfo> viewList, string contextName, string contextNamespace, string namespaceView)
        {
            // Builds the DbContext source with a parameterless constructor and an options
            // constructor, one DbSet per entity, and an OnModelCreating override only when it has
            // something to configure.
            StringBuilder sb = new StringBuilder();

            // The view namespace is imported only when it is non-empty and differs from the
            // context's namespace, which is the case where the view entities live elsewhere.
            if (!string.IsNullOrEmpty(namespaceView) && contextNamespace != namespaceView)
            {
                sb.AppendLine("using " + namespaceView + ";");
            }
            sb.AppendLine("using System;");
            sb.AppendLine("using System.ComponentModel;");
            sb.AppendLine("using System.ComponentModel.DataAnnotations;");
            sb.AppendLine("using System.ComponentModel.DataAnnotations.Schema;");
            sb.AppendLine("using Microsoft.EntityFrameworkCore;");
            sb.AppendLine("");
            sb.AppendLine("namespace " + contextNamespace);
            sb.AppendLine("{");
            sb.AppendLine("    public class " + contextName + ": DbContext");
            sb.AppendLine("    {");
            sb.AppendLine("        public " + contextName + "()");
            sb.AppendLine("        { }");
            sb.AppendLine("");
            sb.AppendLine("        public " + contextName + "(DbContextOptions<" + contextName + "> options): base(options)");
            sb.AppendLine("        { }");
            // Union removes duplicate TableInfo instances, as judged by their equality, before the
            // DbSet properties are emitted. Each DbSet property is named after its entity type.
            foreach (var item in tableList.Union(viewList))
            {
                sb.AppendLine("");
                sb.AppendLine("        /// <summary>");
                foreach (var desc in item.Descriptions)
                    sb.AppendLine("        /// " + desc);
                sb.AppendLine("        /// </summary>");
                sb.AppendLine("        public DbSet<" + DBInfoHelper.ConvertTableName(item.TableName) + "> " + DBInfoHelper.ConvertTableName(item.TableName) + " { get; set; }");
            }

            //联合主键
            var entityModelCreatingList = tableList.Where(w => w.IsExistCompositePrimaryKey);
            // OnModelCreating is generated only when at least one table has a composite key or at
            // least one view is present.
            if (entityModelCreatingList.Any() || viewList.Any())
            {
                sb.AppendLine("");
                sb.AppendLine("        protected override void OnModelCreating(ModelBuilder modelBuilder)");
                sb.AppendLine("        {");

                int index = 0;
                foreach (var item in entityModelCreatingList)
                {
                    if (index > 0)
                        sb.AppendLine("");

                    sb.AppendLine("            modelBuilder.Entity<" + DBInfoHelper.ConvertTableName(item.TableName) + ">(entity =>");
                    sb.AppendLine("            {");
                    // PrimaryKeyName is read as a comma-separated column list. For example,
                    // "OrderId,LineNo" yields "new { e.OrderId, e.LineNo }".
                    sb.AppendLine("                entity.HasKey(e => new { " + string.Join(", ", item.PrimaryKeyName.Split(new char[] { ',' }).Select(s => "e." + s)) + " });");
                    sb.AppendLine("            });");
                    index++;
                }

                index = 0;
                foreach (var item in viewList)
                {
                    if (index > 0)
                        sb.AppendLine("");

                    sb.AppendLine("            modelBuilder.Entity<" + DBInfoHelper.ConvertTableName(item.TableName) + ">(entity =>");
                    sb.AppendLine("            {");
                    // Every view is configured as keyless, which is why the entity classes for
                    // views never carry a key mapping from this method.
                    sb.AppendLine("                entity.HasNoKey();");
                    sb.AppendLine("            });");
                    index++;
                }

                sb.AppendLine("        }");
            }

            sb.AppendLine("    }");
            sb.AppendLine("}");

            return sb.ToString();
        }
    }
}
