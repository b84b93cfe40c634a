namespace DRAROTRO.HumanResources.SS2020.Pages
{
    partial class Companies
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblListaClientes = new System.Windows.Forms.Label();
            this.cmbListaClientes = new System.Windows.Forms.ComboBox();
            this.lvEmpresas = new System.Windows.Forms.ListView();
            this.colCodigo = new System.Windows.Forms.ColumnHeader();
            this.colNome = new System.Windows.Forms.ColumnHeader();
            this.colCategoria = new System.Windows.Forms.ColumnHeader();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblAno = new System.Windows.Forms.Label();
            this.nudAno = new System.Windows.Forms.NumericUpDown();
            this.lblMes = new System.Windows.Forms.Label();
            this.cmbMes = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudAno)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.lblListaClientes);
            this.groupBox1.Controls.Add(this.cmbListaClientes);
            this.groupBox1.Controls.Add(this.lvEmpresas);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(664, 425);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(175, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Selecione as empresas a utilizar.";
            // 
            // lblListaClientes
            // 
            this.lblListaClientes.AutoSize = true;
            this.lblListaClientes.Location = new System.Drawing.Point(35, 47);
            this.lblListaClientes.Name = "lblListaClientes";
            this.lblListaClientes.Size = new System.Drawing.Size(92, 13);
            this.lblListaClientes.TabIndex = 1;
            this.lblListaClientes.Text = "Lista de clientes:";
            this.lblListaClientes.Visible = false;
            // 
            // cmbListaClientes
            // 
            this.cmbListaClientes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbListaClientes.FormattingEnabled = true;
            this.cmbListaClientes.Location = new System.Drawing.Point(146, 44);
            this.cmbListaClientes.Name = "cmbListaClientes";
            this.cmbListaClientes.Size = new System.Drawing.Size(300, 21);
            this.cmbListaClientes.TabIndex = 2;
            this.cmbListaClientes.Visible = false;
            this.cmbListaClientes.SelectedIndexChanged += new System.EventHandler(this.cmbListaClientes_SelectedIndexChanged);
            // 
            // lvEmpresas
            // 
            this.lvEmpresas.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvEmpresas.CheckBoxes = true;
            this.lvEmpresas.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCodigo,
            this.colNome,
            this.colCategoria});
            this.lvEmpresas.FullRowSelect = true;
            this.lvEmpresas.HideSelection = false;
            this.lvEmpresas.Location = new System.Drawing.Point(21, 74);
            this.lvEmpresas.Name = "lvEmpresas";
            this.lvEmpresas.Size = new System.Drawing.Size(622, 339);
            this.lvEmpresas.TabIndex = 3;
            this.lvEmpresas.UseCompatibleStateImageBehavior = false;
            this.lvEmpresas.View = System.Windows.Forms.View.Details;
            this.lvEmpresas.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvEmpresas_ColumnClick);
            // 
            // colCodigo
            // 
            this.colCodigo.Text = "Código";
            this.colCodigo.Width = 100;
            // 
            // colNome
            // 
            this.colNome.Text = "Nome";
            this.colNome.Width = 330;
            // 
            // colCategoria
            // 
            this.colCategoria.Text = "Categoria";
            this.colCategoria.Width = 160;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblAno);
            this.groupBox2.Controls.Add(this.nudAno);
            this.groupBox2.Controls.Add(this.lblMes);
            this.groupBox2.Controls.Add(this.cmbMes);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox2.Location = new System.Drawing.Point(0, 425);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(664, 64);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Período";
            // 
            // lblAno
            // 
            this.lblAno.AutoSize = true;
            this.lblAno.Location = new System.Drawing.Point(35, 29);
            this.lblAno.Name = "lblAno";
            this.lblAno.Size = new System.Drawing.Size(29, 13);
            this.lblAno.TabIndex = 0;
            this.lblAno.Text = "Ano:";
            // 
            // nudAno
            // 
            this.nudAno.Location = new System.Drawing.Point(146, 26);
            this.nudAno.Maximum = new decimal(new int[] { 2024, 0, 0, 0 });
            this.nudAno.Minimum = new decimal(new int[] { 2020, 0, 0, 0 });
            this.nudAno.Name = "nudAno";
            this.nudAno.Size = new System.Drawing.Size(70, 20);
            this.nudAno.TabIndex = 1;
            this.nudAno.Value = new decimal(new int[] { 2021, 0, 0, 0 });
            this.nudAno.ValueChanged += new System.EventHandler(this.nudAno_ValueChanged);
            // 
            // lblMes
            // 
            this.lblMes.AutoSize = true;
            this.lblMes.Location = new System.Drawing.Point(250, 29);
            this.lblMes.Name = "lblMes";
            this.lblMes.Size = new System.Drawing.Size(30, 13);
            this.lblMes.TabIndex = 2;
            this.lblMes.Text = "Mês:";
            // 
            // cmbMes
            // 
            this.cmbMes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMes.FormattingEnabled = true;
            this.cmbMes.Location = new System.Drawing.Point(294, 26);
            this.cmbMes.Name = "cmbMes";
            this.cmbMes.Size = new System.Drawing.Size(152, 21);
            this.cmbMes.TabIndex = 3;
            // 
            // Companies
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Name = "Companies";
            this.Size = new System.Drawing.Size(664, 489);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudAno)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblListaClientes;
        private System.Windows.Forms.ComboBox cmbListaClientes;
        private System.Windows.Forms.ListView lvEmpresas;
        private System.Windows.Forms.ColumnHeader colCodigo;
        private System.Windows.Forms.ColumnHeader colNome;
        private System.Windows.Forms.ColumnHeader colCategoria;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblAno;
        private System.Windows.Forms.NumericUpDown nudAno;
        private System.Windows.Forms.Label lblMes;
        private System.Windows.Forms.ComboBox cmbMes;
    }
}
