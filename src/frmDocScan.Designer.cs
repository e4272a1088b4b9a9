namespace Busqueda_Avanzada
{
    partial class frmDocScan
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.txNumero = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cbTipoDocumento = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txFecha = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.txPuntoVenta = new DevExpress.XtraEditors.TextEdit();
            this.txDirEmisor = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.txCuitEmisor = new DevExpress.XtraEditors.TextEdit();
            this.txNombreReceptor = new DevExpress.XtraEditors.TextEdit();
            this.txCuitReceptor = new DevExpress.XtraEditors.TextEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.lblEstado = new DevExpress.XtraEditors.LabelControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.picFactura = new System.Windows.Forms.PictureBox();
            this.txCondicionEmisor = new DevExpress.XtraEditors.TextEdit();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.btRawJson = new System.Windows.Forms.Button();
            this.lblInformaciondetectada = new DevExpress.XtraEditors.LabelControl();
            this.pbInformaciondetectada = new System.Windows.Forms.PictureBox();
            this.button2 = new System.Windows.Forms.Button();
            this.btProcesar = new System.Windows.Forms.Button();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.lueCuentaContable = new DevExpress.XtraEditors.LookUpEdit();
            this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
            this.txSubtotal = new DevExpress.XtraEditors.TextEdit();
            this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
            this.txIVA = new DevExpress.XtraEditors.TextEdit();
            this.labelControl16 = new DevExpress.XtraEditors.LabelControl();
            this.txTotalFactura = new DevExpress.XtraEditors.TextEdit();
            this.labelControl17 = new DevExpress.XtraEditors.LabelControl();
            this.txMoneda = new DevExpress.XtraEditors.TextEdit();
            this.labelControl18 = new DevExpress.XtraEditors.LabelControl();
            this.txMetodoPago = new DevExpress.XtraEditors.TextEdit();
            this.labelControl19 = new DevExpress.XtraEditors.LabelControl();
            this.txFormaPago = new DevExpress.XtraEditors.TextEdit();
            this.labelControl20 = new DevExpress.XtraEditors.LabelControl();
            this.lueAgente = new DevExpress.XtraEditors.LookUpEdit();
            this.btNuevoProveedor = new System.Windows.Forms.Button();
            this.txNombreEmisor = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.txNumero.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTipoDocumento.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txFecha.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txPuntoVenta.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txDirEmisor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txCuitEmisor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txNombreReceptor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txCuitReceptor.Properties)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picFactura)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txCondicionEmisor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbInformaciondetectada)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lueCuentaContable.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txSubtotal.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txIVA.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txTotalFactura.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txMoneda.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txMetodoPago.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txFormaPago.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lueAgente.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txNombreEmisor.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // txNumero
            // 
            this.txNumero.Location = new System.Drawing.Point(975, 102);
            this.txNumero.Name = "txNumero";
            this.txNumero.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txNumero.Properties.Appearance.Options.UseFont = true;
            this.txNumero.Size = new System.Drawing.Size(164, 24);
            this.txNumero.TabIndex = 0;
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl1.Location = new System.Drawing.Point(728, 70);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(134, 18);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "Tipo de Documento:";
            // 
            // cbTipoDocumento
            // 
            this.cbTipoDocumento.Location = new System.Drawing.Point(868, 68);
            this.cbTipoDocumento.Name = "cbTipoDocumento";
            this.cbTipoDocumento.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.cbTipoDocumento.Properties.Appearance.Options.UseFont = true;
            this.cbTipoDocumento.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbTipoDocumento.Size = new System.Drawing.Size(271, 24);
            this.cbTipoDocumento.TabIndex = 2;
            // 
            // txFecha
            // 
            this.txFecha.Location = new System.Drawing.Point(868, 137);
            this.txFecha.Name = "txFecha";
            this.txFecha.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txFecha.Properties.Appearance.Options.UseFont = true;
            this.txFecha.Size = new System.Drawing.Size(271, 24);
            this.txFecha.TabIndex = 0;
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl2.Location = new System.Drawing.Point(748, 103);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(57, 18);
            this.labelControl2.TabIndex = 1;
            this.labelControl2.Text = "Número:";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl3.Location = new System.Drawing.Point(748, 139);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(44, 18);
            this.labelControl3.TabIndex = 1;
            this.labelControl3.Text = "Fecha:";
            // 
            // txPuntoVenta
            // 
            this.txPuntoVenta.Location = new System.Drawing.Point(868, 102);
            this.txPuntoVenta.Name = "txPuntoVenta";
            this.txPuntoVenta.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txPuntoVenta.Properties.Appearance.Options.UseFont = true;
            this.txPuntoVenta.Size = new System.Drawing.Size(104, 24);
            this.txPuntoVenta.TabIndex = 0;
            this.txPuntoVenta.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.txPuntoVenta_EditValueChanging);
            // 
            // txDirEmisor
            // 
            this.txDirEmisor.Location = new System.Drawing.Point(868, 294);
            this.txDirEmisor.Name = "txDirEmisor";
            this.txDirEmisor.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txDirEmisor.Properties.Appearance.Options.UseFont = true;
            this.txDirEmisor.Size = new System.Drawing.Size(330, 24);
            this.txDirEmisor.TabIndex = 0;
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl5.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl5.Location = new System.Drawing.Point(18, 764);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(49, 18);
            this.labelControl5.TabIndex = 1;
            this.labelControl5.Text = "Estado:";
            // 
            // labelControl6
            // 
            this.labelControl6.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl6.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl6.Location = new System.Drawing.Point(748, 262);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(40, 18);
            this.labelControl6.TabIndex = 1;
            this.labelControl6.Text = "CUIT:";
            // 
            // labelControl7
            // 
            this.labelControl7.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl7.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl7.Location = new System.Drawing.Point(748, 293);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(62, 18);
            this.labelControl7.TabIndex = 1;
            this.labelControl7.Text = "Dirección:";
            // 
            // txCuitEmisor
            // 
            this.txCuitEmisor.Location = new System.Drawing.Point(868, 262);
            this.txCuitEmisor.Name = "txCuitEmisor";
            this.txCuitEmisor.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txCuitEmisor.Properties.Appearance.Options.UseFont = true;
            this.txCuitEmisor.Size = new System.Drawing.Size(330, 24);
            this.txCuitEmisor.TabIndex = 0;
            // 
            // txNombreReceptor
            // 
            this.txNombreReceptor.Location = new System.Drawing.Point(868, 397);
            this.txNombreReceptor.Name = "txNombreReceptor";
            this.txNombreReceptor.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txNombreReceptor.Properties.Appearance.Options.UseFont = true;
            this.txNombreReceptor.Size = new System.Drawing.Size(330, 24);
            this.txNombreReceptor.TabIndex = 0;
            // 
            // txCuitReceptor
            // 
            this.txCuitReceptor.Location = new System.Drawing.Point(868, 430);
            this.txCuitReceptor.Name = "txCuitReceptor";
            this.txCuitReceptor.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txCuitReceptor.Properties.Appearance.Options.UseFont = true;
            this.txCuitReceptor.Size = new System.Drawing.Size(330, 24);
            this.txCuitReceptor.TabIndex = 0;
            // 
            // labelControl8
            // 
            this.labelControl8.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl8.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl8.Location = new System.Drawing.Point(748, 403);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(57, 18);
            this.labelControl8.TabIndex = 1;
            this.labelControl8.Text = "Nombre:";
            // 
            // labelControl9
            // 
            this.labelControl9.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl9.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl9.Location = new System.Drawing.Point(748, 432);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(40, 18);
            this.labelControl9.TabIndex = 1;
            this.labelControl9.Text = "CUIT:";
            // 
            // lblEstado
            // 
            this.lblEstado.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.lblEstado.Location = new System.Drawing.Point(93, 762);
            this.lblEstado.Name = "lblEstado";
            this.lblEstado.Size = new System.Drawing.Size(143, 18);
            this.lblEstado.TabIndex = 1;
            this.lblEstado.Text = "Pendiente de Escaneo";
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.picFactura);
            this.panel1.Location = new System.Drawing.Point(47, 105);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(598, 569);
            this.panel1.TabIndex = 5;
            // 
            // picFactura
            // 
            this.picFactura.Location = new System.Drawing.Point(3, 3);
            this.picFactura.Name = "picFactura";
            this.picFactura.Size = new System.Drawing.Size(593, 564);
            this.picFactura.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picFactura.TabIndex = 0;
            this.picFactura.TabStop = false;
            this.picFactura.MouseEnter += new System.EventHandler(this.picFactura_MouseEnter);
            // 
            // txCondicionEmisor
            // 
            this.txCondicionEmisor.Location = new System.Drawing.Point(868, 327);
            this.txCondicionEmisor.Name = "txCondicionEmisor";
            this.txCondicionEmisor.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txCondicionEmisor.Properties.Appearance.Options.UseFont = true;
            this.txCondicionEmisor.Size = new System.Drawing.Size(330, 24);
            this.txCondicionEmisor.TabIndex = 0;
            // 
            // labelControl11
            // 
            this.labelControl11.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl11.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl11.Location = new System.Drawing.Point(747, 331);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(94, 18);
            this.labelControl11.TabIndex = 1;
            this.labelControl11.Text = "Condición IVA:";
            // 
            // btRawJson
            // 
            this.btRawJson.Location = new System.Drawing.Point(745, 771);
            this.btRawJson.Name = "btRawJson";
            this.btRawJson.Size = new System.Drawing.Size(122, 33);
            this.btRawJson.TabIndex = 4;
            this.btRawJson.Text = "Grabar";
            this.btRawJson.UseVisualStyleBackColor = true;
            this.btRawJson.Click += new System.EventHandler(this.btGrabar_Click);
            // 
            // lblInformaciondetectada
            // 
            this.lblInformaciondetectada.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblInformaciondetectada.Appearance.ForeColor = System.Drawing.Color.ForestGreen;
            this.lblInformaciondetectada.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lblInformaciondetectada.Location = new System.Drawing.Point(772, 32);
            this.lblInformaciondetectada.Name = "lblInformaciondetectada";
            this.lblInformaciondetectada.Size = new System.Drawing.Size(233, 14);
            this.lblInformaciondetectada.TabIndex = 1;
            this.lblInformaciondetectada.Text = "Información detectada correctamente";
            this.lblInformaciondetectada.Visible = false;
            // 
            // pbInformaciondetectada
            // 
            this.pbInformaciondetectada.Image = global::Busqueda_Avanzada.Properties.Resources.check;
            this.pbInformaciondetectada.Location = new System.Drawing.Point(742, 27);
            this.pbInformaciondetectada.Name = "pbInformaciondetectada";
            this.pbInformaciondetectada.Size = new System.Drawing.Size(24, 24);
            this.pbInformaciondetectada.TabIndex = 6;
            this.pbInformaciondetectada.TabStop = false;
            this.pbInformaciondetectada.Visible = false;
            // 
            // button2
            // 
            this.button2.BackgroundImage = global::Busqueda_Avanzada.Properties.Resources.rotar;
            this.button2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button2.Location = new System.Drawing.Point(406, 753);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(121, 37);
            this.button2.TabIndex = 4;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.btnRotar_Click);
            // 
            // btProcesar
            // 
            this.btProcesar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btProcesar.Image = global::Busqueda_Avanzada.Properties.Resources.abrir;
            this.btProcesar.Location = new System.Drawing.Point(552, 753);
            this.btProcesar.Name = "btProcesar";
            this.btProcesar.Size = new System.Drawing.Size(125, 37);
            this.btProcesar.TabIndex = 4;
            this.btProcesar.UseVisualStyleBackColor = true;
            this.btProcesar.Click += new System.EventHandler(this.btnAbrir_Click);
            // 
            // labelControl12
            // 
            this.labelControl12.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl12.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl12.Location = new System.Drawing.Point(747, 531);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(112, 18);
            this.labelControl12.TabIndex = 1;
            this.labelControl12.Text = "Cuenta Contable:";
            this.labelControl12.Visible = false;
            // 
            // lueCuentaContable
            // 
            this.lueCuentaContable.Location = new System.Drawing.Point(868, 528);
            this.lueCuentaContable.Name = "lueCuentaContable";
            this.lueCuentaContable.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lueCuentaContable.Properties.Appearance.Options.UseFont = true;
            this.lueCuentaContable.Properties.NullText = "Nada";
            this.lueCuentaContable.Size = new System.Drawing.Size(330, 24);
            this.lueCuentaContable.TabIndex = 7;
            // 
            // labelControl13
            // 
            this.labelControl13.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold);
            this.labelControl13.Appearance.ForeColor = System.Drawing.Color.SteelBlue;
            this.labelControl13.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl13.Location = new System.Drawing.Point(747, 566);
            this.labelControl13.Name = "labelControl13";
            this.labelControl13.Size = new System.Drawing.Size(55, 18);
            this.labelControl13.TabIndex = 1;
            this.labelControl13.Text = "Totales";
            this.labelControl13.Visible = false;
            // 
            // labelControl14
            // 
            this.labelControl14.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl14.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl14.Location = new System.Drawing.Point(748, 596);
            this.labelControl14.Name = "labelControl14";
            this.labelControl14.Size = new System.Drawing.Size(57, 18);
            this.labelControl14.TabIndex = 1;
            this.labelControl14.Text = "Subtotal:";
            this.labelControl14.Visible = false;
            // 
            // txSubtotal
            // 
            this.txSubtotal.Location = new System.Drawing.Point(868, 593);
            this.txSubtotal.Name = "txSubtotal";
            this.txSubtotal.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txSubtotal.Properties.Appearance.Options.UseFont = true;
            this.txSubtotal.Properties.ReadOnly = true;
            this.txSubtotal.Size = new System.Drawing.Size(180, 24);
            this.txSubtotal.TabIndex = 8;
            // 
            // labelControl15
            // 
            this.labelControl15.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl15.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl15.Location = new System.Drawing.Point(748, 626);
            this.labelControl15.Name = "labelControl15";
            this.labelControl15.Size = new System.Drawing.Size(29, 18);
            this.labelControl15.TabIndex = 1;
            this.labelControl15.Text = "IVA:";
            this.labelControl15.Visible = false;
            // 
            // txIVA
            // 
            this.txIVA.Location = new System.Drawing.Point(868, 623);
            this.txIVA.Name = "txIVA";
            this.txIVA.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txIVA.Properties.Appearance.Options.UseFont = true;
            this.txIVA.Properties.ReadOnly = true;
            this.txIVA.Size = new System.Drawing.Size(180, 24);
            this.txIVA.TabIndex = 9;
            // 
            // labelControl16
            // 
            this.labelControl16.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl16.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl16.Location = new System.Drawing.Point(748, 656);
            this.labelControl16.Name = "labelControl16";
            this.labelControl16.Size = new System.Drawing.Size(38, 18);
            this.labelControl16.TabIndex = 1;
            this.labelControl16.Text = "Total:";
            this.labelControl16.Visible = false;
            // 
            // txTotalFactura
            // 
            this.txTotalFactura.Location = new System.Drawing.Point(868, 653);
            this.txTotalFactura.Name = "txTotalFactura";
            this.txTotalFactura.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txTotalFactura.Properties.Appearance.Options.UseFont = true;
            this.txTotalFactura.Properties.ReadOnly = true;
            this.txTotalFactura.Size = new System.Drawing.Size(180, 24);
            this.txTotalFactura.TabIndex = 10;
            // 
            // labelControl17
            // 
            this.labelControl17.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl17.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl17.Location = new System.Drawing.Point(748, 686);
            this.labelControl17.Name = "labelControl17";
            this.labelControl17.Size = new System.Drawing.Size(57, 18);
            this.labelControl17.TabIndex = 1;
            this.labelControl17.Text = "Moneda:";
            this.labelControl17.Visible = false;
            // 
            // txMoneda
            // 
            this.txMoneda.Location = new System.Drawing.Point(868, 683);
            this.txMoneda.Name = "txMoneda";
            this.txMoneda.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txMoneda.Properties.Appearance.Options.UseFont = true;
            this.txMoneda.Properties.ReadOnly = true;
            this.txMoneda.Size = new System.Drawing.Size(120, 24);
            this.txMoneda.TabIndex = 11;
            // 
            // labelControl18
            // 
            this.labelControl18.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl18.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl18.Location = new System.Drawing.Point(748, 716);
            this.labelControl18.Name = "labelControl18";
            this.labelControl18.Size = new System.Drawing.Size(112, 18);
            this.labelControl18.TabIndex = 1;
            this.labelControl18.Text = "Método de pago:";
            this.labelControl18.Visible = false;
            // 
            // txMetodoPago
            // 
            this.txMetodoPago.Location = new System.Drawing.Point(868, 713);
            this.txMetodoPago.Name = "txMetodoPago";
            this.txMetodoPago.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txMetodoPago.Properties.Appearance.Options.UseFont = true;
            this.txMetodoPago.Size = new System.Drawing.Size(271, 24);
            this.txMetodoPago.TabIndex = 12;
            // 
            // labelControl19
            // 
            this.labelControl19.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl19.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl19.Location = new System.Drawing.Point(748, 746);
            this.labelControl19.Name = "labelControl19";
            this.labelControl19.Size = new System.Drawing.Size(105, 18);
            this.labelControl19.TabIndex = 1;
            this.labelControl19.Text = "Forma de pago:";
            this.labelControl19.Visible = false;
            // 
            // txFormaPago
            // 
            this.txFormaPago.Location = new System.Drawing.Point(868, 743);
            this.txFormaPago.Name = "txFormaPago";
            this.txFormaPago.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txFormaPago.Properties.Appearance.Options.UseFont = true;
            this.txFormaPago.Size = new System.Drawing.Size(271, 24);
            this.txFormaPago.TabIndex = 13;
            // 
            // labelControl20
            // 
            this.labelControl20.Appearance.Font = new System.Drawing.Font("Tahoma", 11.25F);
            this.labelControl20.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelControl20.Location = new System.Drawing.Point(747, 501);
            this.labelControl20.Name = "labelControl20";
            this.labelControl20.Size = new System.Drawing.Size(123, 18);
            this.labelControl20.TabIndex = 1;
            this.labelControl20.Text = "Agente/Proveedor:";
            this.labelControl20.Visible = false;
            // 
            // lueAgente
            // 
            this.lueAgente.Location = new System.Drawing.Point(868, 498);
            this.lueAgente.Name = "lueAgente";
            this.lueAgente.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lueAgente.Properties.Appearance.Options.UseFont = true;
            this.lueAgente.Properties.NullText = "Nada";
            this.lueAgente.Size = new System.Drawing.Size(330, 24);
            this.lueAgente.TabIndex = 6;
            // 
            // btNuevoProveedor
            // 
            this.btNuevoProveedor.Location = new System.Drawing.Point(1201, 229);
            this.btNuevoProveedor.Name = "btNuevoProveedor";
            this.btNuevoProveedor.Size = new System.Drawing.Size(65, 67);
            this.btNuevoProveedor.TabIndex = 7;
            this.btNuevoProveedor.Text = "Nuevo Proveedor";
            this.btNuevoProveedor.UseVisualStyleBackColor = true;
            this.btNuevoProveedor.Visible = false;
            this.btNuevoProveedor.Click += new System.EventHandler(this.btNuevoProveedor_Click);
            // 
            // txNombreEmisor
            // 
            this.txNombreEmisor.Location = new System.Drawing.Point(868, 227);
            this.txNombreEmisor.Name = "txNombreEmisor";
            this.txNombreEmisor.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txNombreEmisor.Properties.Appearance.Options.UseFont = true;
            this.txNombreEmisor.Size = new System.Drawing.Size(331, 24);
            this.txNombreEmisor.TabIndex = 0;
            this.txNombreEmisor.EditValueChanged += new System.EventHandler(this.txPuntoVenta_EditValueChanged);
            // 
            // frmDocScan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = global::Busqueda_Avanzada.Properties.Resources._32WhatsApp_Image_2026_05_19_at_11_31_22_AM;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(1284, 819);
            this.Controls.Add(this.pbInformaciondetectada);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.btRawJson);
            this.Controls.Add(this.btProcesar);
            this.Controls.Add(this.cbTipoDocumento);
            this.Controls.Add(this.labelControl9);
            this.Controls.Add(this.labelControl11);
            this.Controls.Add(this.labelControl7);
            this.Controls.Add(this.labelControl8);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.lblEstado);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.lblInformaciondetectada);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.txCuitReceptor);
            this.Controls.Add(this.txCuitEmisor);
            this.Controls.Add(this.txNombreReceptor);
            this.Controls.Add(this.txCondicionEmisor);
            this.Controls.Add(this.txDirEmisor);
            this.Controls.Add(this.txPuntoVenta);
            this.Controls.Add(this.txFecha);
            this.Controls.Add(this.txNumero);
            this.Controls.Add(this.labelControl12);
            this.Controls.Add(this.lueCuentaContable);
            this.Controls.Add(this.labelControl13);
            this.Controls.Add(this.labelControl14);
            this.Controls.Add(this.txSubtotal);
            this.Controls.Add(this.labelControl15);
            this.Controls.Add(this.txIVA);
            this.Controls.Add(this.labelControl16);
            this.Controls.Add(this.txTotalFactura);
            this.Controls.Add(this.labelControl17);
            this.Controls.Add(this.txMoneda);
            this.Controls.Add(this.labelControl18);
            this.Controls.Add(this.txMetodoPago);
            this.Controls.Add(this.labelControl19);
            this.Controls.Add(this.txFormaPago);
            this.Controls.Add(this.labelControl20);
            this.Controls.Add(this.lueAgente);
            this.Controls.Add(this.btNuevoProveedor);
            this.Controls.Add(this.txNombreEmisor);
            this.Name = "frmDocScan";
            this.Text = "frmDocScan";
            ((System.ComponentModel.ISupportInitialize)(this.txNumero.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTipoDocumento.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txFecha.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txPuntoVenta.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txDirEmisor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txCuitEmisor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txNombreReceptor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txCuitReceptor.Properties)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picFactura)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txCondicionEmisor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbInformaciondetectada)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lueCuentaContable.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txSubtotal.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txIVA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txTotalFactura.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txMoneda.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txMetodoPago.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txFormaPago.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lueAgente.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txNombreEmisor.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.TextEdit txNumero;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit cbTipoDocumento;
        private DevExpress.XtraEditors.TextEdit txFecha;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit txPuntoVenta;
        private DevExpress.XtraEditors.TextEdit txDirEmisor;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.TextEdit txCuitEmisor;
        private DevExpress.XtraEditors.TextEdit txNombreReceptor;
        private DevExpress.XtraEditors.TextEdit txCuitReceptor;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private System.Windows.Forms.Button btProcesar;
        private DevExpress.XtraEditors.LabelControl lblEstado;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox picFactura;
        private System.Windows.Forms.Button button2;
        private DevExpress.XtraEditors.TextEdit txCondicionEmisor;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private System.Windows.Forms.Button btRawJson;
        private DevExpress.XtraEditors.LabelControl lblInformaciondetectada;
        private System.Windows.Forms.PictureBox pbInformaciondetectada;
        private DevExpress.XtraEditors.LabelControl labelControl12;
        private DevExpress.XtraEditors.LookUpEdit lueCuentaContable;
        private DevExpress.XtraEditors.LabelControl labelControl13;
        private DevExpress.XtraEditors.LabelControl labelControl14;
        private DevExpress.XtraEditors.TextEdit txSubtotal;
        private DevExpress.XtraEditors.LabelControl labelControl15;
        private DevExpress.XtraEditors.TextEdit txIVA;
        private DevExpress.XtraEditors.LabelControl labelControl16;
        private DevExpress.XtraEditors.TextEdit txTotalFactura;
        private DevExpress.XtraEditors.LabelControl labelControl17;
        private DevExpress.XtraEditors.TextEdit txMoneda;
        private DevExpress.XtraEditors.LabelControl labelControl18;
        private DevExpress.XtraEditors.TextEdit txMetodoPago;
        private DevExpress.XtraEditors.LabelControl labelControl19;
        private DevExpress.XtraEditors.TextEdit txFormaPago;
        private DevExpress.XtraEditors.LabelControl labelControl20;
        private DevExpress.XtraEditors.LookUpEdit lueAgente;
        private System.Windows.Forms.Button btNuevoProveedor;
        private DevExpress.XtraEditors.TextEdit txNombreEmisor;
    }
}
