namespace DRAROTRO.HumanResources.SS2020.Pages
{
    partial class Execute
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Execute));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.lblRetomaMedidasApoio = new System.Windows.Forms.ToolStripLabel();
            this.lblRetomaApoioRetoma = new System.Windows.Forms.ToolStripLabel();
            this.btnRetomaAcertoCompRetrib = new System.Windows.Forms.ToolStripButton();
            this.btnRetomaAcertoDRI = new System.Windows.Forms.ToolStripButton();
            this.btnRetomaGerarDri = new System.Windows.Forms.ToolStripButton();
            this.btnRetomaDeclSeguros = new System.Windows.Forms.ToolStripButton();
            this.btnReducaoTxIncExtra = new System.Windows.Forms.ToolStripButton();
            this.separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.lblLayoff = new System.Windows.Forms.ToolStripLabel();
            this.lblLayoffAcertosApoios = new System.Windows.Forms.ToolStripLabel();
            this.btnLayoffTotalAcertoCompRetrib = new System.Windows.Forms.ToolStripButton();
            this.btnLayoffParcialAcertoCompRetrib = new System.Windows.Forms.ToolStripButton();
            this.btnLayoffAcertoDRI = new System.Windows.Forms.ToolStripButton();
            this.btnRemoveEncargosEntPat = new System.Windows.Forms.ToolStripButton();
            this.separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.lblApoioFamilia = new System.Windows.Forms.ToolStripLabel();
            this.btnApoioFamiliaAcertoCompRetrib = new System.Windows.Forms.ToolStripButton();
            this.btnApoioFamiliaAcertoDRI = new System.Windows.Forms.ToolStripButton();
            this.btnApoioFamiliaGerarDri = new System.Windows.Forms.ToolStripButton();
            this.btnApoioFamiliaDeclSeguros = new System.Windows.Forms.ToolStripButton();
            this.separator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelUtilitarios = new System.Windows.Forms.ToolStripLabel();
            this.btnAgruparMovDRi = new System.Windows.Forms.ToolStripButton();
            this.btnFixCBL = new System.Windows.Forms.ToolStripButton();
            this.btnAcertosViaAltMensais = new System.Windows.Forms.ToolStripButton();
            this.separator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelOperacoesAdicionais = new System.Windows.Forms.ToolStripLabel();
            this.btnCriacaoAusencias = new System.Windows.Forms.ToolStripButton();
            this.btnReplicarConfig = new System.Windows.Forms.ToolStripButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblRetomaMedidasApoio,
            this.lblRetomaApoioRetoma,
            this.btnRetomaAcertoCompRetrib,
            this.btnRetomaAcertoDRI,
            this.btnRetomaGerarDri,
            this.btnRetomaDeclSeguros,
            this.btnReducaoTxIncExtra,
            this.separator1,
            this.lblLayoff,
            this.lblLayoffAcertosApoios,
            this.btnLayoffTotalAcertoCompRetrib,
            this.btnLayoffParcialAcertoCompRetrib,
            this.btnLayoffAcertoDRI,
            this.btnRemoveEncargosEntPat,
            this.separator2,
            this.lblApoioFamilia,
            this.btnApoioFamiliaAcertoCompRetrib,
            this.btnApoioFamiliaAcertoDRI,
            this.btnApoioFamiliaGerarDri,
            this.btnApoioFamiliaDeclSeguros,
            this.separator3,
            this.toolStripLabelUtilitarios,
            this.btnAgruparMovDRi,
            this.btnFixCBL,
            this.btnAcertosViaAltMensais,
            this.separator4,
            this.toolStripLabelOperacoesAdicionais,
            this.btnCriacaoAusencias,
            this.btnReplicarConfig});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(3, 14);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(658, 473);
            this.toolStrip1.TabIndex = 9;
            this.toolStrip1.TabStop = true;
            // 
            // lblRetomaMedidasApoio
            // 
            this.lblRetomaMedidasApoio.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblRetomaMedidasApoio.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblRetomaMedidasApoio.Name = "lblRetomaMedidasApoio";
            this.lblRetomaMedidasApoio.Padding = new System.Windows.Forms.Padding(1);
            this.lblRetomaMedidasApoio.Size = new System.Drawing.Size(646, 16);
            this.lblRetomaMedidasApoio.Text = "Medidas de Apoio à Retoma";
            this.lblRetomaMedidasApoio.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRetomaApoioRetoma
            // 
            this.lblRetomaApoioRetoma.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblRetomaApoioRetoma.Margin = new System.Windows.Forms.Padding(25, 1, 0, 0);
            this.lblRetomaApoioRetoma.Name = "lblRetomaApoioRetoma";
            this.lblRetomaApoioRetoma.Padding = new System.Windows.Forms.Padding(1);
            this.lblRetomaApoioRetoma.Size = new System.Drawing.Size(631, 16);
            this.lblRetomaApoioRetoma.Text = "Apoio à Retoma Progressiva";
            this.lblRetomaApoioRetoma.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnRetomaAcertoCompRetrib
            // 
            this.btnRetomaAcertoCompRetrib.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnRetomaAcertoCompRetrib.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnRetomaAcertoCompRetrib.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRetomaAcertoCompRetrib.Margin = new System.Windows.Forms.Padding(40, 0, 10, 0);
            this.btnRetomaAcertoCompRetrib.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnRetomaAcertoCompRetrib.Name = "btnRetomaAcertoCompRetrib";
            this.btnRetomaAcertoCompRetrib.Size = new System.Drawing.Size(606, 18);
            this.btnRetomaAcertoCompRetrib.Text = "1. Acerto de compensação retributiva";
            this.btnRetomaAcertoCompRetrib.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRetomaAcertoCompRetrib.ToolTipText = "Acerto de compensação retributiva no processamento";
            this.btnRetomaAcertoCompRetrib.Click += new System.EventHandler(this.ApoioRetoma_Click);
            // 
            // btnRetomaAcertoDRI
            // 
            this.btnRetomaAcertoDRI.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnRetomaAcertoDRI.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnRetomaAcertoDRI.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRetomaAcertoDRI.Margin = new System.Windows.Forms.Padding(40, 0, 10, 0);
            this.btnRetomaAcertoDRI.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnRetomaAcertoDRI.Name = "btnRetomaAcertoDRI";
            this.btnRetomaAcertoDRI.Size = new System.Drawing.Size(606, 18);
            this.btnRetomaAcertoDRI.Text = "2. Acerto da Taxa da Entidade Patronal na DRi da SS";
            this.btnRetomaAcertoDRI.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRetomaAcertoDRI.ToolTipText = "Acerto da Taxa da Entidade Patronal na DRi da SS";
            this.btnRetomaAcertoDRI.Click += new System.EventHandler(this.AcertoDri_Click);
            // 
            // btnRetomaGerarDri
            // 
            this.btnRetomaGerarDri.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnRetomaGerarDri.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnRetomaGerarDri.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRetomaGerarDri.Margin = new System.Windows.Forms.Padding(40, 0, 10, 0);
            this.btnRetomaGerarDri.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnRetomaGerarDri.Name = "btnRetomaGerarDri";
            this.btnRetomaGerarDri.Size = new System.Drawing.Size(606, 18);
            this.btnRetomaGerarDri.Text = "3. Gerar DRi sem redução TSU";
            this.btnRetomaGerarDri.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRetomaGerarDri.ToolTipText = "Gerar DRi sem redução TSU";
            this.btnRetomaGerarDri.Click += new System.EventHandler(this.btnGerarDriSemReducao_Click);
            // 
            // btnRetomaDeclSeguros
            // 
            this.btnRetomaDeclSeguros.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnRetomaDeclSeguros.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnRetomaDeclSeguros.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRetomaDeclSeguros.Margin = new System.Windows.Forms.Padding(40, 0, 10, 0);
            this.btnRetomaDeclSeguros.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnRetomaDeclSeguros.Name = "btnRetomaDeclSeguros";
            this.btnRetomaDeclSeguros.Size = new System.Drawing.Size(606, 18);
            this.btnRetomaDeclSeguros.Text = "4. Preparar Declaração de Seguros";
            this.btnRetomaDeclSeguros.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRetomaDeclSeguros.ToolTipText = "Preparar Declaração de Seguros";
            this.btnRetomaDeclSeguros.Click += new System.EventHandler(this.btnFixDeclSeguros_Click);
            // 
            // btnReducaoTxIncExtra
            // 
            this.btnReducaoTxIncExtra.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnReducaoTxIncExtra.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnReducaoTxIncExtra.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.btnReducaoTxIncExtra.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnReducaoTxIncExtra.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnReducaoTxIncExtra.Name = "btnReducaoTxIncExtra";
            this.btnReducaoTxIncExtra.Size = new System.Drawing.Size(621, 18);
            this.btnReducaoTxIncExtra.Text = "Redução da Taxa da Ent. Patronal pelo Incentivo Extraordinário";
            this.btnReducaoTxIncExtra.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReducaoTxIncExtra.ToolTipText = "Redução da Taxa da Entidade Patronal pelo Incentivo Extraordinário. \r\nPressupõe a" +
    " marcação de ausências temporárias para delimitação do período.";
            this.btnReducaoTxIncExtra.Click += new System.EventHandler(this.btnIncentivoRetoma_Click);
            // 
            // separator1
            // 
            this.separator1.Margin = new System.Windows.Forms.Padding(0, -1, 0, 0);
            this.separator1.Name = "separator1";
            this.separator1.Size = new System.Drawing.Size(656, 6);
            // 
            // lblLayoff
            // 
            this.lblLayoff.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblLayoff.Margin = new System.Windows.Forms.Padding(10, -1, 0, 0);
            this.lblLayoff.Name = "lblLayoff";
            this.lblLayoff.Padding = new System.Windows.Forms.Padding(1);
            this.lblLayoff.Size = new System.Drawing.Size(646, 16);
            this.lblLayoff.Text = "Layoff Simplificado";
            this.lblLayoff.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLayoffAcertosApoios
            // 
            this.lblLayoffAcertosApoios.Margin = new System.Windows.Forms.Padding(25, 1, 0, 0);
            this.lblLayoffAcertosApoios.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.lblLayoffAcertosApoios.Name = "lblLayoffAcertosApoios";
            this.lblLayoffAcertosApoios.Padding = new System.Windows.Forms.Padding(1);
            this.lblLayoffAcertosApoios.Size = new System.Drawing.Size(631, 16);
            this.lblLayoffAcertosApoios.Text = "1. Acerto de Apoios e Encargos Seg. Social no Processamento";
            this.lblLayoffAcertosApoios.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnLayoffTotalAcertoCompRetrib
            // 
            this.btnLayoffTotalAcertoCompRetrib.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnLayoffTotalAcertoCompRetrib.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnLayoffTotalAcertoCompRetrib.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnLayoffTotalAcertoCompRetrib.Margin = new System.Windows.Forms.Padding(40, 0, 10, 0);
            this.btnLayoffTotalAcertoCompRetrib.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnLayoffTotalAcertoCompRetrib.Name = "btnLayoffTotalAcertoCompRetrib";
            this.btnLayoffTotalAcertoCompRetrib.Size = new System.Drawing.Size(606, 18);
            this.btnLayoffTotalAcertoCompRetrib.Text = "a) Layoff Total";
            this.btnLayoffTotalAcertoCompRetrib.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnLayoffTotalAcertoCompRetrib.ToolTipText = "Acerto de compensação retributiva no processamento";
            this.btnLayoffTotalAcertoCompRetrib.Click += new System.EventHandler(this.LayoffTotal_Click);
            // 
            // btnLayoffParcialAcertoCompRetrib
            // 
            this.btnLayoffParcialAcertoCompRetrib.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnLayoffParcialAcertoCompRetrib.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnLayoffParcialAcertoCompRetrib.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnLayoffParcialAcertoCompRetrib.Margin = new System.Windows.Forms.Padding(40, 0, 10, 0);
            this.btnLayoffParcialAcertoCompRetrib.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnLayoffParcialAcertoCompRetrib.Name = "btnLayoffParcialAcertoCompRetrib";
            this.btnLayoffParcialAcertoCompRetrib.Size = new System.Drawing.Size(606, 18);
            this.btnLayoffParcialAcertoCompRetrib.Text = "b) Layoff Parcial";
            this.btnLayoffParcialAcertoCompRetrib.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnLayoffParcialAcertoCompRetrib.ToolTipText = "Acerto de compensação retributiva no processamento";
            this.btnLayoffParcialAcertoCompRetrib.Click += new System.EventHandler(this.LayoffParcial_Click);
            // 
            // btnLayoffAcertoDRI
            // 
            this.btnLayoffAcertoDRI.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnLayoffAcertoDRI.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnLayoffAcertoDRI.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnLayoffAcertoDRI.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnLayoffAcertoDRI.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnLayoffAcertoDRI.Name = "btnLayoffAcertoDRI";
            this.btnLayoffAcertoDRI.Size = new System.Drawing.Size(621, 18);
            this.btnLayoffAcertoDRI.Text = "2. Acerto da Taxa da Entidade Patronal na DRi da SS";
            this.btnLayoffAcertoDRI.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnLayoffAcertoDRI.ToolTipText = "Acerto da Taxa da Entidade Patronal na DRi da SS";
            this.btnLayoffAcertoDRI.Click += new System.EventHandler(this.AcertoDri_Click);
            // 
            // btnRemoveEncargosEntPat
            // 
            this.btnRemoveEncargosEntPat.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnRemoveEncargosEntPat.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnRemoveEncargosEntPat.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRemoveEncargosEntPat.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnRemoveEncargosEntPat.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnRemoveEncargosEntPat.Name = "btnRemoveEncargosEntPat";
            this.btnRemoveEncargosEntPat.Size = new System.Drawing.Size(621, 18);
            this.btnRemoveEncargosEntPat.Text = "3. Isenção de Encargos da Entidade Patronal para a Segurança Social (Opcional)";
            this.btnRemoveEncargosEntPat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRemoveEncargosEntPat.ToolTipText = "Permite isentar de encargos da Segurança Social remunerações além da remuneração " +
    "da complemento e adiantamento no processamento e Declaração de Remunerações.";
            this.btnRemoveEncargosEntPat.Click += new System.EventHandler(this.btnRemoveEncargosEntPat_Click);
            // 
            // separator2
            // 
            this.separator2.Margin = new System.Windows.Forms.Padding(0, -1, 0, 0);
            this.separator2.Name = "separator2";
            this.separator2.Size = new System.Drawing.Size(656, 6);
            // 
            // lblApoioFamilia
            // 
            this.lblApoioFamilia.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblApoioFamilia.Margin = new System.Windows.Forms.Padding(10, -1, 0, 0);
            this.lblApoioFamilia.Name = "lblApoioFamilia";
            this.lblApoioFamilia.Padding = new System.Windows.Forms.Padding(1);
            this.lblApoioFamilia.Size = new System.Drawing.Size(646, 16);
            this.lblApoioFamilia.Text = "Apoio à Família";
            this.lblApoioFamilia.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnApoioFamiliaAcertoCompRetrib
            // 
            this.btnApoioFamiliaAcertoCompRetrib.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnApoioFamiliaAcertoCompRetrib.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnApoioFamiliaAcertoCompRetrib.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnApoioFamiliaAcertoCompRetrib.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnApoioFamiliaAcertoCompRetrib.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnApoioFamiliaAcertoCompRetrib.Name = "btnApoioFamiliaAcertoCompRetrib";
            this.btnApoioFamiliaAcertoCompRetrib.Size = new System.Drawing.Size(621, 18);
            this.btnApoioFamiliaAcertoCompRetrib.Text = "1. Acerto de compensação retributiva";
            this.btnApoioFamiliaAcertoCompRetrib.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnApoioFamiliaAcertoCompRetrib.ToolTipText = "Acerto de compensação retributiva no processamento";
            this.btnApoioFamiliaAcertoCompRetrib.Click += new System.EventHandler(this.btnApoioFamilia2021_Click);
            // 
            // btnApoioFamiliaAcertoDRI
            // 
            this.btnApoioFamiliaAcertoDRI.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnApoioFamiliaAcertoDRI.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnApoioFamiliaAcertoDRI.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnApoioFamiliaAcertoDRI.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnApoioFamiliaAcertoDRI.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnApoioFamiliaAcertoDRI.Name = "btnApoioFamiliaAcertoDRI";
            this.btnApoioFamiliaAcertoDRI.Size = new System.Drawing.Size(621, 18);
            this.btnApoioFamiliaAcertoDRI.Text = "2. Acerto da Taxa da Entidade Patronal na DRi da SS";
            this.btnApoioFamiliaAcertoDRI.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnApoioFamiliaAcertoDRI.ToolTipText = "Acerto da Taxa da Entidade Patronal na DRi da SS";
            this.btnApoioFamiliaAcertoDRI.Click += new System.EventHandler(this.AcertoDri_Click);
            // 
            // btnApoioFamiliaGerarDri
            // 
            this.btnApoioFamiliaGerarDri.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnApoioFamiliaGerarDri.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnApoioFamiliaGerarDri.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnApoioFamiliaGerarDri.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnApoioFamiliaGerarDri.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnApoioFamiliaGerarDri.Name = "btnApoioFamiliaGerarDri";
            this.btnApoioFamiliaGerarDri.Size = new System.Drawing.Size(621, 18);
            this.btnApoioFamiliaGerarDri.Text = "3. Gerar DRi com regras Seg. Social (Apoio 100%)";
            this.btnApoioFamiliaGerarDri.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnApoioFamiliaGerarDri.ToolTipText = "Gerar DRi com regras Seg. Social, apenas necessário com apoio a 100%";
            this.btnApoioFamiliaGerarDri.Click += new System.EventHandler(this.btnGerarDriSemReducao_Click);
            // 
            // btnApoioFamiliaDeclSeguros
            // 
            this.btnApoioFamiliaDeclSeguros.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnApoioFamiliaDeclSeguros.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnApoioFamiliaDeclSeguros.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnApoioFamiliaDeclSeguros.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnApoioFamiliaDeclSeguros.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnApoioFamiliaDeclSeguros.Name = "btnApoioFamiliaDeclSeguros";
            this.btnApoioFamiliaDeclSeguros.Size = new System.Drawing.Size(621, 18);
            this.btnApoioFamiliaDeclSeguros.Text = "4. Preparar Declaração de Seguros (Apoio 100%)";
            this.btnApoioFamiliaDeclSeguros.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnApoioFamiliaDeclSeguros.ToolTipText = "4. Preparar Declaração de Seguros, apenas necessário com apoio a 100%";
            this.btnApoioFamiliaDeclSeguros.Click += new System.EventHandler(this.btnFixDeclSeguros_Click);
            // 
            // separator3
            // 
            this.separator3.Margin = new System.Windows.Forms.Padding(0, -1, 0, 0);
            this.separator3.Name = "separator3";
            this.separator3.Size = new System.Drawing.Size(656, 6);
            // 
            // toolStripLabelUtilitarios
            // 
            this.toolStripLabelUtilitarios.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripLabelUtilitarios.Margin = new System.Windows.Forms.Padding(10, -1, 0, 0);
            this.toolStripLabelUtilitarios.Name = "toolStripLabelUtilitarios";
            this.toolStripLabelUtilitarios.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripLabelUtilitarios.Size = new System.Drawing.Size(646, 16);
            this.toolStripLabelUtilitarios.Text = "Utilitários";
            this.toolStripLabelUtilitarios.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnAgruparMovDRi
            // 
            this.btnAgruparMovDRi.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnAgruparMovDRi.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnAgruparMovDRi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAgruparMovDRi.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnAgruparMovDRi.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnAgruparMovDRi.Name = "btnAgruparMovDRi";
            this.btnAgruparMovDRi.Size = new System.Drawing.Size(621, 18);
            this.btnAgruparMovDRi.Text = "Agrupar na DRi movimentos da mesma natureza, taxa e período";
            this.btnAgruparMovDRi.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAgruparMovDRi.ToolTipText = "Permite agrupar para todos os funcionários na Declaração de Remunerações as linh" +
    "as de remunerações da mesma natureza e taxa relativas ao mesmo período.";
            this.btnAgruparMovDRi.Click += new System.EventHandler(this.btnAgruparMovDRi_Click);
            // 
            // btnFixCBL
            // 
            this.btnFixCBL.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnFixCBL.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnFixCBL.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFixCBL.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnFixCBL.Name = "btnFixCBL";
            this.btnFixCBL.Size = new System.Drawing.Size(621, 18);
            this.btnFixCBL.Text = "Acerto de Encargos da Ent. Pat. SS para Contabilidade";
            this.btnFixCBL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFixCBL.ToolTipText = resources.GetString("btnFixCBL.ToolTipText");
            this.btnFixCBL.Click += new System.EventHandler(this.btnFixCBL_Click);
            // 
            // btnAcertosViaAltMensais
            // 
            this.btnAcertosViaAltMensais.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnAcertosViaAltMensais.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnAcertosViaAltMensais.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAcertosViaAltMensais.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnAcertosViaAltMensais.Name = "btnAcertosViaAltMensais";
            this.btnAcertosViaAltMensais.Size = new System.Drawing.Size(621, 18);
            this.btnAcertosViaAltMensais.Text = "Acertos de Valores de Períodos Anteriores via Alterações Mensais";
            this.btnAcertosViaAltMensais.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAcertosViaAltMensais.ToolTipText = "Acerto de Valores de Períodos Anteriores via Alterações Mensais";
            this.btnAcertosViaAltMensais.Click += new System.EventHandler(this.btnAcertosViaAltMensais_Click);
            // 
            // separator4
            // 
            this.separator4.Margin = new System.Windows.Forms.Padding(0, -1, 0, 0);
            this.separator4.Name = "separator4";
            this.separator4.Size = new System.Drawing.Size(656, 6);
            // 
            // toolStripLabelOperacoesAdicionais
            // 
            this.toolStripLabelOperacoesAdicionais.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripLabelOperacoesAdicionais.Margin = new System.Windows.Forms.Padding(10, -1, 0, 0);
            this.toolStripLabelOperacoesAdicionais.Name = "toolStripLabelOperacoesAdicionais";
            this.toolStripLabelOperacoesAdicionais.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripLabelOperacoesAdicionais.Size = new System.Drawing.Size(646, 16);
            this.toolStripLabelOperacoesAdicionais.Text = "Operações adicionais";
            this.toolStripLabelOperacoesAdicionais.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnCriacaoAusencias
            // 
            this.btnCriacaoAusencias.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnCriacaoAusencias.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnCriacaoAusencias.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCriacaoAusencias.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnCriacaoAusencias.Name = "btnCriacaoAusencias";
            this.btnCriacaoAusencias.Size = new System.Drawing.Size(621, 18);
            this.btnCriacaoAusencias.Text = "Marcação de Ausências em Lote";
            this.btnCriacaoAusencias.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCriacaoAusencias.Click += new System.EventHandler(this.btnCriacaoAusencias_Click);
            // 
            // btnReplicarConfig
            // 
            this.btnReplicarConfig.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnReplicarConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnReplicarConfig.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnReplicarConfig.Margin = new System.Windows.Forms.Padding(25, 0, 10, 0);
            this.btnReplicarConfig.Name = "btnReplicarConfig";
            this.btnReplicarConfig.Size = new System.Drawing.Size(621, 18);
            this.btnReplicarConfig.Text = "Replicar configurações a partir de Empresa origem";
            this.btnReplicarConfig.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReplicarConfig.Click += new System.EventHandler(this.btnReplicate_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.toolStrip1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 0, 3, 2);
            this.groupBox1.Size = new System.Drawing.Size(664, 489);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "PLAY.png");
            this.imageList1.Images.SetKeyName(1, "PLAYdown.png");
            // 
            // Execute
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.Name = "Execute";
            this.Size = new System.Drawing.Size(664, 489);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel lblLayoffAcertosApoios;
        private System.Windows.Forms.ToolStripButton btnLayoffParcialAcertoCompRetrib;
        private System.Windows.Forms.ToolStripSeparator separator2;
        private System.Windows.Forms.ToolStripLabel toolStripLabelUtilitarios;
        private System.Windows.Forms.ToolStripButton btnReplicarConfig;
        private System.Windows.Forms.ToolStripButton btnLayoffAcertoDRI;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ToolStripButton btnLayoffTotalAcertoCompRetrib;
        private System.Windows.Forms.ToolStripButton btnFixCBL;
        private System.Windows.Forms.ToolStripButton btnAgruparMovDRi;
        private System.Windows.Forms.ToolStripButton btnAcertosViaAltMensais;
        private System.Windows.Forms.ToolStripButton btnRemoveEncargosEntPat;
        private System.Windows.Forms.ToolStripSeparator separator4;
        private System.Windows.Forms.ToolStripLabel toolStripLabelOperacoesAdicionais;
        private System.Windows.Forms.ToolStripButton btnCriacaoAusencias;
        private System.Windows.Forms.ToolStripButton btnReducaoTxIncExtra;
        private System.Windows.Forms.ToolStripLabel lblRetomaMedidasApoio;
        private System.Windows.Forms.ToolStripButton btnRetomaAcertoDRI;
        private System.Windows.Forms.ToolStripSeparator separator1;
        private System.Windows.Forms.ToolStripLabel lblLayoff;
        private System.Windows.Forms.ToolStripLabel lblRetomaApoioRetoma;
        private System.Windows.Forms.ToolStripButton btnRetomaAcertoCompRetrib;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolStripButton btnRetomaGerarDri;
        private System.Windows.Forms.ToolStripButton btnRetomaDeclSeguros;
        private System.Windows.Forms.ToolStripLabel lblApoioFamilia;
        private System.Windows.Forms.ToolStripSeparator separator3;
        private System.Windows.Forms.ToolStripButton btnApoioFamiliaGerarDri;
        private System.Windows.Forms.ToolStripButton btnApoioFamiliaDeclSeguros;
        private System.Windows.Forms.ToolStripButton btnApoioFamiliaAcertoCompRetrib;
        private System.Windows.Forms.ToolStripButton btnApoioFamiliaAcertoDRI;
    }
}
