/*
 * Edits one task's caption and parameters in a modal dialog. SetData loads the task through the
 * server proxy and shows its caption. It then hands the property grid an object built at run time:
 * C# source for a StringDictionary subclass with one string property per parameter is generated,
 * compiled in memory and instantiated. On OK the grid's entries are copied into a new
 * StringDictionary and passed to the task's Update along with the caption. SetData must run before
 * OK is pressed, since the OK handler writes to the task it loads.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.CSharp;

namespace Autorun
{
  public class TaskDialog : Form
  {
    #region Class-level variables
    /// <summary>
    /// Task loaded by SetData. The OK handler writes the edited caption and parameters back to it.
    /// </summary>
    private TaskConfigurationItem _item;
    private ServerManagement _proxy;
    private System.ComponentModel.IContainer components;
    private TextBox txtCaption;
    private Button btOK;
    private Button btCancel;
    private Label label1;
    private PropertyGrid myProperties;
    #endregion

    #region Constructor
    public TaskDialog()
    {
      InitializeComponent();
    }
    #endregion

    #region Class initialization
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Enter is routed to btOK through AcceptButton. Escape goes to btCancel, whose DialogResult of
    /// Cancel closes the dialog without changing the task.
    /// </summary>
    private void InitializeComponent()
    {
      this.txtCaption = new TextBox();
      this.btOK = new Button();
      this.btCancel = new Button();
      this.label1 = new Label();
      this.myProperties = new PropertyGrid();
      base.SuspendLayout();
      this.txtCaption.Location = new Point(61, 12);
      this.txtCaption.Name = "txtCaption";
      this.txtCaption.Size = new Size(321, 20);
      this.txtCaption.TabIndex = 0;
      this.btOK.Location = new Point(226, 239);
      this.btOK.Name = "btOK";
      this.btOK.Size = new Size(75, 23);
      this.btOK.TabIndex = 1;
      this.btOK.Text = "OK";
      this.btOK.UseVisualStyleBackColor = true;
      this.btOK.Click += new EventHandler(this.btOK_Click);
      this.btCancel.DialogResult = DialogResult.Cancel;
      this.btCancel.Location = new Point(307, 239);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new Size(75, 23);
      this.btCancel.TabIndex = 2;
      this.btCancel.Text = "Cancel";
      this.btCancel.UseVisualStyleBackColor = true;
      this.label1.AutoSize = true;
      this.label1.Location = new Point(12, 15);
      this.label1.Name = "label1";
      this.label1.Size = new Size(43, 13);
      this.label1.TabIndex = 3;
      this.label1.Text = "Caption";
      this.myProperties.HelpVisible = false;
      this.myProperties.Location = new Point(15, 38);
      this.myProperties.Name = "myProperties";
      this.myProperties.Size = new Size(367, 195);
      this.myProperties.TabIndex = 4;
      this.myProperties.ToolbarVisible = false;
      base.AcceptButton = this.btOK;
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.CancelButton = this.btCancel;
      base.ClientSize = new Size(394, 274);
      base.Controls.Add(this.myProperties);
      base.Controls.Add(this.label1);
      base.Controls.Add(this.btCancel);
      base.Controls.Add(this.btOK);
      base.Controls.Add(this.txtCaption);
      this.DoubleBuffered = true;
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "TaskDialog";
      base.ShowInTaskbar = false;
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Configure a task";
      base.ResumeLayout(false);
      base.PerformLayout();
    }
    #endregion

    public void SetData(ServerManagement proxy, int recordId)
    {
      _proxy = proxy;
      _item = _proxy.Configuration.Tasks.GetTaskInformation(recordId);
      txtCaption.Text = _item.Caption;
      // The grid lists the generated properties under the Configuration category. If the facade
      // could not be built, SelectedObject becomes null and the grid shows no properties.
      myProperties.SelectedObject = BuildParametersFacade(_item.Parameters);
    }

    #region Build and compile a parameters facade class
    /// <summary>
    /// Builds a ParametersFacade class where each of the task parameters is exposed a property.
    /// </summary>
    private StringDictionary BuildParametersFacade(StringDictionary parameters)
    {
      StringDictionary obj;
      StringBuilder source;
      StringBuilder constructor;
      CSharpCodeProvider provider = new CSharpCodeProvider();
      System.CodeDom.Compiler.CompilerParameters prms = new System.CodeDom.Compiler.CompilerParameters();
      System.CodeDom.Compiler.CompilerResults results;

      source = new StringBuilder();
      constructor = new StringBuilder();

      constructor.AppendLine("public ParametersFacade() : base()");
      constructor.AppendLine("{");

      // Build the file as a string
      source.AppendLine("using System;");
      source.AppendLine("using System.Collections.Specialized;");
      source.AppendLine("using System.ComponentModel;");
      source.AppendLine("namespace Autorun");
      source.AppendLine("{");
      source.AppendLine("[Serializable]");
      source.AppendLine("public class ParametersFacade : StringDictionary");
      source.AppendLine("{");

      // Each parameter name becomes a property name. A name that is not a C# identifier, such as
      // one containing a space, stops the build before anything is compiled.
      foreach (System.Collections.DictionaryEntry item in parameters)
      {
        string name = item.Key.ToString();
        if (!provider.IsValidIdentifier(name))
        {
          MessageBox.Show(string.Format("Parameter name '{0}' is not a valid property name.", name));
          return null;
        }
        AddPropertyToFacade(source, constructor, name, item.Value.ToString());
      }

      constructor.AppendLine("}");

      source.AppendLine(constructor.ToString());
      source.AppendLine("}");
      source.AppendLine("}");


      // Only System.dll is referenced, which covers StringDictionary and the Category attribute.
      // The assembly is kept in memory rather than written as an executable.
      prms.ReferencedAssemblies.Add("System.dll");
      prms.GenerateExecutable = false;
      prms.GenerateInMemory = true;
      results = provider.CompileAssemblyFromSource(prms, source.ToString());

      if (results.Errors.Count > 0)
      {
        source = new StringBuilder();

        foreach (System.CodeDom.Compiler.CompilerError error in results.Errors)
        {
          source.AppendLine(error.ToString());
        }
        MessageBox.Show("Test");
        MessageBox.Show(source.ToString());
        obj = null;
      }
      else
      {
        // Created by its full name through reflection. The generated constructor fills every
        // parameter with its stored value, so the grid starts from the task's current settings.
        obj = (StringDictionary)results.CompiledAssembly.CreateInstance("Autorun.ParametersFacade");
      }

      return obj;
    }


    /// <summary>
    /// Appends C# code to refer a parameter as a property of the <see cref="ParametersFacade"/> class.
    /// </summary>
    /// <param name="source">Refers to the <see cref="ParametersFacade"/> class. New properties will be added to this instance.</param>
    /// <param name="constructor">Refers to the constructor of the <see cref="ParametersFacade"/> class.</param>
    /// <param name="name">Name of the property.</param>
    /// <param name="defaultValue">Default value of the property.</param>
    private void AddPropertyToFacade(StringBuilder source, StringBuilder constructor, string name, string defaultValue)
    {
      source.AppendLine("[Category(\"Configuration\")]");
      // AppendFormat adds no line break, so each formatted piece starts with \n to begin a new
      // line of generated source.
      source.AppendFormat("\npublic string {0}",name);
      source.AppendLine("{");

      source.AppendLine("get");
      source.AppendLine("{");
      // The generated getter falls back to the stored text when the entry is missing, and
      // otherwise returns the entry kept under the property name.
      source.AppendFormat("\nif (this.ContainsKey(\"{0}\") == false)", name);
      // Backslashes are doubled before quotes are escaped, so the backslash added for a quote is
      // not doubled again. For example, a"b\c becomes a\"b\\c inside the literal.
      source.AppendFormat("\nreturn \"{0}\";", defaultValue.Replace(@"\", @"\\").Replace("\"", "\\\""));
      source.AppendLine("else");
      source.AppendFormat("\nreturn this[\"{0}\"];",name);
      source.AppendLine("}");

      source.AppendLine("set");
      source.AppendLine("{");
      source.AppendFormat("\nthis[\"{0}\"] = value;", name);
      source.AppendLine("}");


      source.AppendLine("}");

      // Adds one assignment to the constructor body, using the same escaping as the getter so both
      // yield the same text.
      constructor.AppendFormat("\nthis[\"{0}\"] = \"{1}\";", name, defaultValue.Replace(@"\", @"\\").Replace("\"", "\\\""));
    }
    #endregion

    #region Event handlers
    private void btOK_Click(object sender, EventArgs e)
    {
      // An empty caption leaves the dialog open, because btOK has no DialogResult of its own and
      // only the assignment below closes it.
      if (txtCaption.Text.Length > 0)
      {
        _item.Caption = txtCaption.Text;
      
        // Code to get parameters for _item
        StringDictionary properties = (StringDictionary)myProperties.SelectedObject;
        // StringDictionary keeps keys in lower case, so parameter names reach Update lower-cased.
        // For example, Path arrives as path. Without a facade (see BuildParametersFacade) none
        // reach it, and Update keeps the stored parameters.
        StringDictionary parameters = new StringDictionary();
        if (properties != null)
        {
          foreach (System.Collections.DictionaryEntry item in properties)
          {
            parameters.Add(item.Key.ToString(), item.Value.ToString());
          }
        }

        _item.Update(parameters);
        // Setting DialogResult closes the modal form and reports OK to the caller of ShowDialog.
        DialogResult = DialogResult.OK;
      }
    }
    #endregion
  }
}
