namespace AlvaVio
{
    partial class CacabinetTinyTool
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CacabinetTinyTool));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.buttonSaveCabinet = new System.Windows.Forms.Button();
            this.buttonLoadCabinet = new System.Windows.Forms.Button();
            this.buttonNewCabinet = new System.Windows.Forms.Button();
            this.treeViewCabinet = new System.Windows.Forms.TreeView();
            this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
            this.propertyGridMain = new System.Windows.Forms.PropertyGrid();
            this.buttonExportCabinet = new System.Windows.Forms.Button();
            this.pictureBoxCard = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCard)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.buttonSaveCabinet);
            this.splitContainer1.Panel1.Controls.Add(this.buttonLoadCabinet);
            this.splitContainer1.Panel1.Controls.Add(this.buttonNewCabinet);
            this.splitContainer1.Panel1.Controls.Add(this.treeViewCabinet);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.propertyGridMain);
            this.splitContainer1.Panel2.Controls.Add(this.buttonExportCabinet);
            // 
            // buttonSaveCabinet
            // 
            resources.ApplyResources(this.buttonSaveCabinet, "buttonSaveCabinet");
            this.buttonSaveCabinet.Name = "buttonSaveCabinet";
            this.buttonSaveCabinet.UseVisualStyleBackColor = true;
            this.buttonSaveCabinet.Click += new System.EventHandler(this.buttonSaveCabinet_Click);
            // 
            // buttonLoadCabinet
            // 
            resources.ApplyResources(this.buttonLoadCabinet, "buttonLoadCabinet");
            this.buttonLoadCabinet.Name = "buttonLoadCabinet";
            this.buttonLoadCabinet.UseVisualStyleBackColor = true;
            this.buttonLoadCabinet.Click += new System.EventHandler(this.buttonLoadCabinet_Click);
            // 
            // buttonNewCabinet
            // 
            resources.ApplyResources(this.buttonNewCabinet, "buttonNewCabinet");
            this.buttonNewCabinet.Name = "buttonNewCabinet";
            this.buttonNewCabinet.UseVisualStyleBackColor = true;
            this.buttonNewCabinet.Click += new System.EventHandler(this.buttonNewCabinet_Click);
            // 
            // treeViewCabinet
            // 
            this.treeViewCabinet.AllowDrop = true;
            resources.ApplyResources(this.treeViewCabinet, "treeViewCabinet");
            this.treeViewCabinet.ImageList = this.imageListIcons;
            this.treeViewCabinet.Name = "treeViewCabinet";
            this.treeViewCabinet.ShowNodeToolTips = true;
            this.treeViewCabinet.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewCabinet_ItemDrag);
            this.treeViewCabinet.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewCabinet_DragDrop);
            this.treeViewCabinet.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewCabinet_DragEnter);
            this.treeViewCabinet.DragOver += new System.Windows.Forms.DragEventHandler(this.treeViewCabinet_DragOver);
            this.treeViewCabinet.DragLeave += new System.EventHandler(this.treeViewCabinet_DragLeave);
            this.treeViewCabinet.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeViewCabinet_MouseClick);
            // 
            // imageListIcons
            // 
            this.imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
            this.imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListIcons.Images.SetKeyName(0, "Empty");
            this.imageListIcons.Images.SetKeyName(1, "Error");
            // 
            // propertyGridMain
            // 
            resources.ApplyResources(this.propertyGridMain, "propertyGridMain");
            this.propertyGridMain.Name = "propertyGridMain";
            this.propertyGridMain.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridMain.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGridMain_PropertyValueChanged);
            // 
            // buttonExportCabinet
            // 
            resources.ApplyResources(this.buttonExportCabinet, "buttonExportCabinet");
            this.buttonExportCabinet.Name = "buttonExportCabinet";
            this.buttonExportCabinet.UseVisualStyleBackColor = true;
            this.buttonExportCabinet.Click += new System.EventHandler(this.buttonExportCabinet_Click);
            // 
            // pictureBoxCard
            // 
            resources.ApplyResources(this.pictureBoxCard, "pictureBoxCard");
            this.pictureBoxCard.BackColor = System.Drawing.SystemColors.MenuText;
            this.pictureBoxCard.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBoxCard.Name = "pictureBoxCard";
            this.pictureBoxCard.TabStop = false;
            // 
            // CacabinetTinyTool
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pictureBoxCard);
            this.Controls.Add(this.splitContainer1);
            this.Name = "CacabinetTinyTool";
            this.Load += new System.EventHandler(this.CacabinetTinyTool_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCard)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button buttonNewCabinet;
        private System.Windows.Forms.Button buttonExportCabinet;
        private System.Windows.Forms.TreeView treeViewCabinet;
        private System.Windows.Forms.PropertyGrid propertyGridMain;
        private System.Windows.Forms.PictureBox pictureBoxCard;
        private System.Windows.Forms.Button buttonSaveCabinet;
        private System.Windows.Forms.Button buttonLoadCabinet;
        private System.Windows.Forms.ImageList imageListIcons;
    }
}
