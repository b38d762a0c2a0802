/*
 * Turns a picture the user picks into a rearranged tile sheet and saves it as a PNG. A button
 * handler passes a ConversionType to CreateTile, which loads the picture into a Bgra32 byte array
 * through OpenDialog, runs one layout method, then writes the result through SaveImageToFile. Each
 * layout sets the shared width and height fields, calls ReinitializeBitmapData for a zero-filled
 * output buffer, and copies 16×16-pixel cells from fixed-size source blocks into one 96-pixel-tall
 * output band per block through GetPixel and SetPixel. The steps must run in that order, because
 * the source fields come from OpenDialog and width, height, rawStride and pixelData must all come
 * from the same layout run when the file is saved.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ConvertisseurRpgMakerTileSet
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Starts empty. After each confirmed pick in OpenDialog it holds the full path of the
        /// chosen file, not its folder, and that path is handed to the next open dialog as its
        /// InitialDirectory.
        /// </summary>
        string PathTextureDirectory = "";

        /// <summary>
        /// Assigned only in SaveImageToFile, where it wraps pixelData with the current width,
        /// height and rawStride just before the frame is encoded; it is read nowhere else.
        /// </summary>
        private BitmapSource bitmap;
        /// <summary>
        /// Decoded picture from the last confirmed and readable pick. Its pixel size goes into
        /// TextureSize, and its pixels, converted to Bgra32, go into TextureByteArray.
        /// </summary>
        private BitmapImage Texture;

        /// <summary>
        /// Output size in pixels, set by whichever layout ran last. The width is fixed per layout,
        /// 416 for A1 and A2 and 576 for A3 and A4, while the height grows by 96 for every whole
        /// source block. CreateTile reads a height of 0 as a picture too small for the chosen
        /// layout.
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// Bgra32 keeps each pixel as four bytes in memory order blue, green, red, alpha. That
        /// order is what SetPixel writes and GetPixel reads, and the 4-byte step in both helpers
        /// depends on it.
        /// </summary>
        private PixelFormat pf = PixelFormats.Bgra32;
        /// <summary>
        /// Bytes per output row, computed from width in ReinitializeBitmapData. It must match
        /// pixelData when SaveImageToFile calls BitmapSource.Create, so it is only valid after the
        /// layout that sized the buffer.
        /// </summary>
        int rawStride;
        /// <summary>
        /// Bytes per row of TextureByteArray, set in OpenDialog from the converted source. GetPixel
        /// uses it to turn a source y into a byte offset; a 256-pixel-wide picture gives 1024.
        /// </summary>
        int nStride;
        int nStride2;
        /// <summary>
        /// Output pixels in Bgra32, replaced by a new array on each layout run. New byte arrays
        /// start at zero, so any output cell a layout never writes keeps alpha 0 and comes out
        /// fully transparent in the PNG.
        /// </summary>
        byte[] pixelData;
        /// <summary>
        /// Source pixels as rows of nStride bytes, one row per source pixel row. The layouts only
        /// read it, through GetPixel.
        /// </summary>
        byte[] TextureByteArray;
        byte[] MaskByteArray;
        /// <summary>
        /// Source size in pixels. Each layout divides it by its block size and truncates, so a
        /// partial block along the right or bottom edge is never read.
        /// </summary>
        Size TextureSize;
        int actualframe = 0;

        /// <summary>
        /// File name the save dialog proposes; no code in this class changes it.
        /// </summary>
        private string SaveName = "Untitled";

        /// <summary>
        /// InitializeComponent builds the window from its XAML. No picture is loaded here, so all
        /// image fields keep their defaults until the first conversion runs.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each of the four button handlers only passes its own ConversionType to CreateTile;
        /// sender and event arguments are not used.
        /// </summary>
        private void A1_Click(object sender, RoutedEventArgs e)
        {
            CreateTile(ConversionType.A1);
        }

        private void A2_Click(object sender, RoutedEventArgs e)
        {
            CreateTile(ConversionType.A2);
        }

        private void A3_Click(object sender, RoutedEventArgs e)
        {
            CreateTile(ConversionType.A3);
        }

        private void A4_Click(object sender, RoutedEventArgs e)
        {
            CreateTile(ConversionType.A4);
        }

        /// <summary>
        /// Asks for the input picture first and returns with nothing built or saved if the user
        /// cancels. The four checks are independent, so exactly one layout runs for a given type.
        /// If the picture was too small to yield any band, a message says so and nothing is saved.
        /// </summary>
        private void CreateTile(ConversionType Type)
        {
            // The layouts read TextureSize, TextureByteArray and nStride, which OpenDialog sets
            // only on the path that returns true. Returning here keeps a cancelled pick or a
            // non-picture file from running a layout on a previous picture or on fields that were
            // never set.
            if (!OpenDialog())
                return;

            // CreateA1 only calls CreateA2, so the A1 and A2 buttons give identical output for the
            // same picture.
            if(Type == ConversionType.A1)
                CreateA1();
            
            if(Type == ConversionType.A2)
                CreateA2();
            
            if(Type == ConversionType.A3)
                CreateA3();
            
            if(Type == ConversionType.A4)
                CreateA4();

            // The layout sets height to 96 × blocks across × blocks down, so it is 0 whenever
            // either count truncates to 0. For example a 600×90 picture under A2 gives 600 / 64 =
            // 9 blocks across but 90 / 96 = 0 down. ReinitializeBitmapData then made an empty
            // buffer, and this check stops before a zero-height bitmap reaches the encoder.
            if (height == 0)
            {
                MessageBox.Show("The picture is too small for this tile type.");
                return;
            }

            // Saving reads width, height, rawStride and pixelData as the layout just left them, so
            // it has to follow the layout and precede any other conversion that would overwrite
            // those fields.
            SaveImageToFile();
        }

        /// <summary>
        /// Uses the A2 layout unchanged: the same 64×96 source blocks and the same 416-pixel-wide
        /// bands.
        /// </summary>
        private void CreateA1()
        {
            CreateA2();
        }

        /// <summary>
        /// Rearranges each 64×96 source block, a 4×6 grid of 16×16 cells, into a 416×96 band, a
        /// 26×6 grid of cells. Positions below are written as (column, row) in 16-pixel cells, with
        /// source cell (w, h) and output cells counted from the band's top-left. Traced case by
        /// case, no output cell receives two copies, so the order of the checks does not matter;
        /// only the 32×64 area at x 384 to 415, y 32 to 95 of each band is never written and stays
        /// transparent.
        /// </summary>
        private void CreateA2()
        {
            // Counts whole blocks by truncating division. A 200×300 picture gives 200 / 64 = 3.125
            // → 3 across and 300 / 96 = 3.125 → 3 down; its last 8 columns and 12 rows are never
            // read.
            int numberTilesWidth = (int)(TextureSize.Width / 64);
            int numberTilesHeight = (int)(TextureSize.Height / 96);

            // Every source block becomes its own 96-pixel band and the bands are stacked
            // vertically, so the 3 × 3 example above yields 9 bands and a 416×864 output.
            this.width = 416;
            this.height = 96 * numberTilesWidth * numberTilesHeight;
            // Must come after width and height are set, because it sizes rawStride and pixelData
            // from them; here rawStride is 416 × 4 = 1664 bytes.
            this.ReinitializeBitmapData();

            // Blocks are visited row by row across the source. The next two loops walk the cells
            // of one block, and the innermost two copy one cell pixel by pixel.
            for (int iH = 0; iH < numberTilesHeight; iH++)
            {
                for (int iW = 0; iW < numberTilesWidth; iW++)
                {

                    // h is the cell row, 0 to 5, and w the cell column, 0 to 3, inside the block;
                    // each (w, h) pair selects one of the placement checks below.
                    for (int h = 0; h < 6; h++)
                    {
                        for (int w = 0; w < 4; w++)
                        {

                            // X and Y are added unchanged to both the source and the destination
                            // origin, so every copy keeps the cell's orientation; nothing is
                            // flipped, rotated or scaled.
                            for (int Y = 0; Y < 16; Y++)
                            {
                                for (int X = 0; X < 16; X++)
                                {
                                    // Source pixel = block origin + cell origin + position in
                                    // cell. For example, iW = 1, w = 2, X = 5 gives 64 + 32 + 5 =
                                    // 101.
                                    int TextureX = iW * 64 + w * 16 + X;
                                    // Source row = block top + cell top + row in cell. For example
                                    // iH = 2, h = 3, Y = 7 gives 192 + 48 + 7 = 247.
                                    int TextureY = iH * 96 + h * 16 + Y;

                                    // Top of this block's band: band number iW + numberTilesWidth
                                    // × iH, times 96. With 3 blocks across, block iW = 1, iH = 2
                                    // is band 7, so its band starts at y 672. The value depends
                                    // only on the block, not on the cell or the pixel.
                                    int rowStrideY = 96 * iW + numberTilesWidth * 96 * iH;

                                    // Read once per source pixel, then written to every
                                    // destination of its cell. Because the block counts are
                                    // truncated, TextureX and TextureY stay inside the picture, so
                                    // the transparent fallback in GetPixel never applies here.
                                    Color color = this.GetPixel(TextureX, TextureY, TextureByteArray, nStride);

                                    // The 24 checks are mutually exclusive, one per (w, h) pair.
                                    // Cell (0,0) lands at (0,0), (6,4), (12,0), (16,4) and (20,4).
                                    // For pixel X = 3, Y = 2 in band 0 that means pixels (3,2),
                                    // (99,66), (195,2), (259,66) and (323,66).
                                    if (w == 0 && h == 0)
                                    {
                                        SetPixel(0 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,0) goes to (5,0), (11,4), (13,0), (17,4) and (23,2).
                                    if (w == 1 && h == 0)
                                    {
                                        SetPixel(80 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,0) has ten destinations: seven in row 0 at columns
                                    // 6, 10, 14, 16, 18, 20 and 22, plus (14,2), (14,4) and
                                    // (22,4).
                                    if (w == 2 && h == 0)
                                    {
                                        SetPixel(96 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,0) goes to row 0 at columns 9, 11, 15, 17, 19 and
                                    // 25, plus (15,4), (17,2), (19,2) and (21,2). Offset 400 puts
                                    // its last copy at x 400 to 415, the final 16 columns of the
                                    // band.
                                    if (w == 3 && h == 0)
                                    {
                                        SetPixel(144 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(400 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,1) goes to (0,5), (6,5), (12,5), (16,5) and (20,3);
                                    // offset 80 is 5 × 16, the bottom cell row of the band.
                                    if (w == 0 && h == 1)
                                    {
                                        SetPixel(0 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,1) goes to (5,5), (11,5), (13,5), (17,5) and (21,1).
                                    if (w == 1 && h == 1)
                                    {
                                        SetPixel(80 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,1) goes to (6,3), (10,3), (14,1), (14,3), (14,5),
                                    // (16,3), (18,5), (22,1), (22,3) and (22,5); columns 14 and 22
                                    // take it in three rows each.
                                    if (w == 2 && h == 1)
                                    {
                                        SetPixel(96 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,1) goes to (9,3), (11,3), (15,3), (15,5), (17,1),
                                    // (17,3), (19,3), (19,5), (21,5) and (25,1).
                                    if (w == 3 && h == 1)
                                    {
                                        SetPixel(144 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(400 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);


                                    }
                                    // Source cells (0,2), (3,2), (0,5) and (3,5) have no
                                    // destination in this layout. Their pixels are still read, and
                                    // continue just moves on to the next X; no later check could
                                    // match these cells either.
                                    if (w == 0 && h == 2)
                                    {
                                        continue;
                                    }
                                    // Cell (1,2) goes to (1,0), (3,0), (7,4), (9,4), (19,4) and
                                    // (21,4).
                                    if (w == 1 && h == 2)
                                    {
                                        SetPixel(16 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,2) goes to (2,0), (4,0), (8,4), (10,4), (18,4) and
                                    // (22,2).
                                    if (w == 2 && h == 2)
                                    {
                                        SetPixel(32 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,2) is copied nowhere, like (0,2).
                                    if (w == 3 && h == 2)
                                    { continue; }
                                    // Cell (0,3) goes to (0,1), (0,3), (12,1), (12,3), (18,3) and
                                    // (20,5).
                                    if (w == 0 && h == 3)
                                    {
                                        SetPixel(0 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(0 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,3) goes to (1,1), (1,3), (3,1), (3,3), (7,1), (7,3),
                                    // (9,1), (11,1), (15,1) and (23,5).
                                    if (w == 1 && h == 3)
                                    {
                                        SetPixel(16 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(16 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,3) goes to (2,1), (2,3), (4,1), (4,3), (6,1), (8,1),
                                    // (8,3), (10,1), (16,1) and (24,1); the last is one of only
                                    // four writes into columns 24 and 25.
                                    if (w == 2 && h == 3)
                                    {
                                        SetPixel(32 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(32 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(384 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,3) goes to (5,1), (5,3), (13,1), (13,3), (23,1) and
                                    // (23,3).
                                    if (w == 3 && h == 3)
                                    {
                                        SetPixel(80 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(80 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,4) goes to (0,2), (0,4), (12,2), (12,4), (18,2) and
                                    // (20,2).
                                    if (w == 0 && h == 4)
                                    {
                                        SetPixel(0 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(0 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,4) goes to (1,2), (1,4), (3,2), (3,4), (7,0), (7,2),
                                    // (9,2), (11,2), (15,2) and (23,4).
                                    if (w == 1 && h == 4)
                                    {
                                        SetPixel(16 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(16 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,4) goes to (2,2), (2,4), (4,2), (4,4), (6,2), (8,0),
                                    // (8,2), (10,2), (16,2) and (24,0).
                                    if (w == 2 && h == 4)
                                    {
                                        SetPixel(32 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(32 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(384 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,4) goes to (5,2), (5,4), (13,2), (13,4), (21,0) and
                                    // (23,0).
                                    if (w == 3 && h == 4)
                                    {
                                        SetPixel(80 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(80 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,5) has no destination.
                                    if (w == 0 && h == 5)
                                    {
                                        continue;
                                    }
                                    // Cell (1,5) goes to (1,5), (3,5), (7,5), (9,5), (19,1) and
                                    // (21,3).
                                    if (w == 1 && h == 5)
                                    {
                                        SetPixel(16 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,5) goes to (2,5), (4,5), (8,5), (10,5), (18,1) and
                                    // (20,1).
                                    if (w == 2 && h == 5)
                                    {
                                        SetPixel(32 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,5) has no destination; nothing follows in the pixel
                                    // loop, so the next X starts.
                                    if (w == 3 && h == 5)
                                    { continue; }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats each 64×128 source block as two 64×64 halves and places them side by side in one
        /// 96-pixel band.
        /// </summary>
        private void CreateA3()
        {
            int numberTilesWidth = (int)(TextureSize.Width / 64);
            // The block height here is 128, not 96. Truncation still drops partial blocks, and a
            // picture shorter than 128 pixels yields no band, so nothing is saved.
            int numberTilesHeight = (int)(TextureSize.Height / 128);

            // 576 pixels are 36 cells, but every destination below lies in x 0 to 383, so the
            // right-hand 192 columns of each band keep their zero bytes.
            this.width = 576;
            // Output height still grows by 96 per block even though blocks are 128 tall; a 128×256
            // picture gives 2 × 2 blocks, 4 bands and a 576×384 output.
            this.height = 96 * numberTilesWidth * numberTilesHeight;
            // rawStride becomes 576 × 4 = 2304 bytes.
            this.ReinitializeBitmapData();

            for (int iH = 0; iH < numberTilesHeight; iH++)
            {
                for (int iW = 0; iW < numberTilesWidth; iW++)
                {

                    // 128 / 16 = 8 cell rows and 4 cell columns give 32 source cells per block,
                    // each copied to exactly four places. Within each half's 12×6 output cells, no
                    // cell is written twice, and only the 32×32 squares at (0,0) and (64,32),
                    // counted from the half's left edge, stay empty.
                    for (int h = 0; h < 8; h++)
                    {
                        for (int w = 0; w < 4; w++)
                        {

                            for (int Y = 0; Y < 16; Y++)
                            {
                                for (int X = 0; X < 16; X++)
                                {
                                    int TextureX = iW * 64 + w * 16 + X;
                                    // For example iH = 1, h = 5, Y = 0 gives 128 + 80 + 0 = 208.
                                    int TextureY = iH * 128 + h * 16 + Y;

                                    // Same band formula as A2; the taller source block changes how
                                    // much is read, not where the band goes.
                                    int rowStrideY = 96 * iW + numberTilesWidth * 96 * iH;

                                    Color color = this.GetPixel(TextureX, TextureY, TextureByteArray, nStride);

                                    // Cell rows 0 to 3 land in x 0 to 191 and rows 4 to 7 in x 192
                                    // to 383, with cell (w, h + 4) placed exactly where (w, h)
                                    // goes, moved 192 pixels right. Here (0,0) goes to (0,2),
                                    // (0,4), (2,0) and (6,0); its twin (0,4) goes to (12,2),
                                    // (12,4), (14,0) and (18,0).
                                    if (w == 0 && h == 0)
                                    {
                                        SetPixel(0 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(0 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(32 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,0) goes to (1,4), (3,4), (7,0) and (9,0).
                                    if (w == 1 && h == 0)
                                    {
                                        SetPixel(16 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,0) goes to (2,4), (4,4), (8,0) and (10,0).
                                    if (w == 2 && h == 0)
                                    {
                                        SetPixel(32 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,0) goes to (1,2), (3,0), (5,4) and (11,0).
                                    if (w == 3 && h == 0)
                                    {
                                        SetPixel(16 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(80 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,1) goes to (2,1), (4,1), (6,1) and (6,3).
                                    if (w == 0 && h == 1)
                                    {
                                        SetPixel(32 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,1) goes to (7,1), (7,3), (9,1) and (9,3), two
                                    // columns and two rows apart.
                                    if (w == 1 && h == 1)
                                    {
                                        SetPixel(112 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,1) goes to (8,1), (8,3), (10,1) and (10,3).
                                    if (w == 2 && h == 1)
                                    {
                                        SetPixel(128 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,1) goes to (3,1), (5,1), (11,1) and (11,3).
                                    if (w == 3 && h == 1)
                                    {
                                        SetPixel(48 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(80 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,2) goes to (2,2), (4,0), (6,2) and (6,4).
                                    if (w == 0 && h == 2)
                                    {
                                        SetPixel(32 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,2) goes to (7,2), (7,4), (9,2) and (9,4).
                                    if (w == 1 && h == 2)
                                    {
                                        SetPixel(112 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,2) goes to (8,2), (8,4), (10,2) and (10,4).
                                    if (w == 2 && h == 2)
                                    {
                                        SetPixel(128 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,2) goes to (3,2), (5,0), (11,2) and (11,4).
                                    if (w == 3 && h == 2)
                                    {
                                        SetPixel(48 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(80 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,3) goes to (0,3), (0,5), (2,3) and (6,5).
                                    if (w == 0 && h == 3)
                                    {
                                        SetPixel(0 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(0 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(32 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,3) goes to (1,5), (3,5), (7,5) and (9,5).
                                    if (w == 1 && h == 3)
                                    {
                                        SetPixel(16 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,3) goes to (2,5), (4,5), (8,5) and (10,5).
                                    if (w == 2 && h == 3)
                                    {
                                        SetPixel(32 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,3) goes to (1,3), (3,3), (5,5) and (11,5).
                                    if (w == 3 && h == 3)
                                    {
                                        SetPixel(16 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(80 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Second half: source rows 64 to 127 of the block. Each case
                                    // from here on equals the case four cell rows up plus 12
                                    // columns, so editing one half without the other makes the two
                                    // halves differ.
                                    if (w == 0 && h == 4)
                                    {
                                        SetPixel(192 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 1 && h == 4)
                                    {
                                        SetPixel(208 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 2 && h == 4)
                                    {
                                        SetPixel(224 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 3 && h == 4)
                                    {
                                        SetPixel(208 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,5), the twin of (0,1), goes to (14,1), (16,1),
                                    // (18,1) and (18,3).
                                    if (w == 0 && h == 5)
                                    {
                                        SetPixel(224 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 1 && h == 5)
                                    {
                                        SetPixel(304 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 2 && h == 5)
                                    {
                                        SetPixel(320 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 3 && h == 5)
                                    {
                                        SetPixel(240 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,6), the twin of (0,2), goes to (14,2), (16,0),
                                    // (18,2) and (18,4).
                                    if (w == 0 && h == 6)
                                    {
                                        SetPixel(224 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 1 && h == 6)
                                    {
                                        SetPixel(304 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 2 && h == 6)
                                    {
                                        SetPixel(320 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 3 && h == 6)
                                    {
                                        SetPixel(240 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,7), the twin of (0,3), goes to (12,3), (12,5),
                                    // (14,3) and (18,5); with h = 7 done, the whole 128-pixel
                                    // block has been read.
                                    if (w == 0 && h == 7)
                                    {
                                        SetPixel(192 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 1 && h == 7)
                                    {
                                        SetPixel(208 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 2 && h == 7)
                                    {
                                        SetPixel(224 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 3 && h == 7)
                                    {
                                        SetPixel(208 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Combines the other layouts for each 64×160 source block: the top 96 rows are placed
        /// exactly as CreateA2 places a block, and the bottom 64 rows as the first half of a
        /// CreateA3 block shifted 384 pixels right.
        /// </summary>
        private void CreateA4()
        {
            int numberTilesWidth = (int)(TextureSize.Width / 64);
            // The block height is 160. A picture shorter than 160 pixels gives zero blocks, so
            // nothing is saved.
            int numberTilesHeight = (int)(TextureSize.Height / 160);

            // 576 = 416 + 160: the A2-style part covers x 0 to 415 and the A3-style part x 384 to
            // 575, so they share columns 384 to 415.
            this.width = 576;
            // A 128×320 picture gives 2 × 2 blocks, 4 bands and a 576×384 output.
            this.height = 96 * numberTilesWidth * numberTilesHeight;
            this.ReinitializeBitmapData();

            for (int iH = 0; iH < numberTilesHeight; iH++)
            {
                for (int iW = 0; iW < numberTilesWidth; iW++)
                {

                    // Ten cell rows: rows 0 to 5, source pixels 0 to 95 of the block, use the A2
                    // placements, and rows 6 to 9, pixels 96 to 159, use the A3 placements.
                    for (int h = 0; h < 10; h++)
                    {
                        for (int w = 0; w < 4; w++)
                        {

                            for (int Y = 0; Y < 16; Y++)
                            {
                                for (int X = 0; X < 16; X++)
                                {
                                    int TextureX = iW * 64 + w * 16 + X;
                                    // For example iH = 1, h = 7, Y = 4 gives 160 + 112 + 4 = 276.
                                    int TextureY = iH * 160 + h * 16 + Y;

                                    // Same band formula as the other layouts: one 96-pixel band
                                    // per block, however tall the block is.
                                    int rowStrideY = 96 * iW + numberTilesWidth * 96 * iH;

                                    Color color = this.GetPixel(TextureX, TextureY, TextureByteArray, nStride);

                                    // The cases with h from 0 to 5 repeat CreateA2's cases one for
                                    // one, including its four skipped cells. They are separate
                                    // copies, so a change to CreateA2 does not reach this layout.
                                    if (w == 0 && h == 0)
                                    {
                                        SetPixel(0 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 1 && h == 0)
                                    {
                                        SetPixel(80 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 2 && h == 0)
                                    {
                                        SetPixel(96 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 3 && h == 0)
                                    {
                                        SetPixel(144 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(400 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 0 && h == 1)
                                    {
                                        SetPixel(0 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 1 && h == 1)
                                    {
                                        SetPixel(80 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 2 && h == 1)
                                    {
                                        SetPixel(96 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(224 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 3 && h == 1)
                                    {
                                        SetPixel(144 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(272 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(400 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);


                                    }
                                    // As in A2, cells (0,2), (3,2), (0,5) and (3,5) have no
                                    // destination.
                                    if (w == 0 && h == 2)
                                    {
                                        continue;
                                    }
                                    if (w == 1 && h == 2)
                                    {
                                        SetPixel(16 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 2 && h == 2)
                                    {
                                        SetPixel(32 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(352 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 3 && h == 2)
                                    { continue; }
                                    if (w == 0 && h == 3)
                                    {
                                        SetPixel(0 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(0 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 1 && h == 3)
                                    {
                                        SetPixel(16 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(16 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 2 && h == 3)
                                    {
                                        SetPixel(32 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(32 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(384 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 3 && h == 3)
                                    {
                                        SetPixel(80 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(80 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 0 && h == 4)
                                    {
                                        SetPixel(0 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(0 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(192 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 1 && h == 4)
                                    {
                                        SetPixel(16 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(16 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(176 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(240 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 2 && h == 4)
                                    {
                                        SetPixel(32 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(32 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(96 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(256 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(384 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 3 && h == 4)
                                    {
                                        SetPixel(80 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(80 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(208 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(368 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 0 && h == 5)
                                    {
                                        continue;
                                    }
                                    if (w == 1 && h == 5)
                                    {
                                        SetPixel(16 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(48 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(112 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(144 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(304 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(336 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 2 && h == 5)
                                    {
                                        SetPixel(32 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(64 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(128 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(160 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(288 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(320 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                    }
                                    if (w == 3 && h == 5)
                                    { continue; }
                                    // Cell (0,6) goes where A3 puts (0,0) plus 24 columns: (24,2),
                                    // (24,4), (26,0) and (30,0). Columns 24 and 25 see no
                                    // conflict: the A2-style cases write only rows 0 and 1 there,
                                    // and these cases only rows 2 to 5. As a result every cell of
                                    // the band gets exactly one copy except the 32×32 square at x
                                    // 448 to 479, y 32 to 63.
                                    if (w == 0 && h == 6)
                                    {
                                        SetPixel(384 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(384 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(416 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(480 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,6) goes to (25,4), (27,4), (31,0) and (33,0).
                                    if (w == 1 && h == 6)
                                    {
                                        SetPixel(400 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(432 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(496 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(528 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,6) goes to (26,4), (28,4), (32,0) and (34,0).
                                    if (w == 2 && h == 6)
                                    {
                                        SetPixel(416 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(448 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(512 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(544 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,6) goes to (25,2), (27,0), (29,4) and (35,0); 560 +
                                    // 15 = 575 is the last column of the band.
                                    if (w == 3 && h == 6)
                                    {
                                        SetPixel(400 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(432 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(464 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(560 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,7) goes to (26,1), (28,1), (30,1) and (30,3).
                                    if (w == 0 && h == 7)
                                    {
                                        SetPixel(416 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(448 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(480 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(480 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,7) goes to (31,1), (31,3), (33,1) and (33,3).
                                    if (w == 1 && h == 7)
                                    {
                                        SetPixel(496 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(496 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(528 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(528 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,7) goes to (32,1), (32,3), (34,1) and (34,3).
                                    if (w == 2 && h == 7)
                                    {
                                        SetPixel(512 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(512 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(544 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(544 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,7) goes to (27,1), (29,1), (35,1) and (35,3).
                                    if (w == 3 && h == 7)
                                    {
                                        SetPixel(432 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(464 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(560 + X, rowStrideY + 16 + Y, color, pixelData, this.rawStride);
                                        SetPixel(560 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,8) goes to (26,2), (28,0), (30,2) and (30,4).
                                    if (w == 0 && h == 8)
                                    {
                                        SetPixel(416 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(448 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(480 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(480 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,8) goes to (31,2), (31,4), (33,2) and (33,4).
                                    if (w == 1 && h == 8)
                                    {
                                        SetPixel(496 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(496 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(528 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(528 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,8) goes to (32,2), (32,4), (34,2) and (34,4).
                                    if (w == 2 && h == 8)
                                    {
                                        SetPixel(512 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(512 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                        SetPixel(544 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(544 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,8) goes to (27,2), (29,0), (35,2) and (35,4).
                                    if (w == 3 && h == 8)
                                    {
                                        SetPixel(432 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(464 + X, rowStrideY + 0 + Y, color, pixelData, this.rawStride);
                                        SetPixel(560 + X, rowStrideY + 32 + Y, color, pixelData, this.rawStride);
                                        SetPixel(560 + X, rowStrideY + 64 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (0,9) goes to (24,3), (24,5), (26,3) and (30,5).
                                    if (w == 0 && h == 9)
                                    {
                                        SetPixel(384 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(384 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(416 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(480 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (1,9) goes to (25,5), (27,5), (31,5) and (33,5).
                                    if (w == 1 && h == 9)
                                    {
                                        SetPixel(400 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(432 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(496 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(528 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (2,9) goes to (26,5), (28,5), (32,5) and (34,5).
                                    if (w == 2 && h == 9)
                                    {
                                        SetPixel(416 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(448 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(512 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(544 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }
                                    // Cell (3,9) goes to (25,3), (27,3), (29,5) and (35,5), the
                                    // last cell of the block.
                                    if (w == 3 && h == 9)
                                    {
                                        SetPixel(400 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(432 + X, rowStrideY + 48 + Y, color, pixelData, this.rawStride);
                                        SetPixel(464 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                        SetPixel(560 + X, rowStrideY + 80 + Y, color, pixelData, this.rawStride);
                                    }

                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Shows an open dialog and, when it is confirmed, decodes the chosen file, records its
        /// pixel size and copies its pixels into TextureByteArray as Bgra32. A cancel returns false
        /// with every field untouched. A file that is not a picture returns false after a message,
        /// by which point PathTextureDirectory already holds the new path.
        /// </summary>
        private bool OpenDialog()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // On the first call this is the empty string; later it is the last chosen file's path.
            openFileDialog.InitialDirectory = PathTextureDirectory;

            // ShowDialog returns a nullable bool, and comparing with true treats both false and
            // null as a cancel.
            if (openFileDialog.ShowDialog() == true)
            {
                // The full file path is stored, not its folder, and is reused as the next
                // InitialDirectory.
                PathTextureDirectory = openFileDialog.FileName;

                Console.WriteLine(PathTextureDirectory);

                // Only NotSupportedException, which WPF raises when no imaging component can
                // decode the file, becomes a message and a false return; any other exception while
                // loading passes out of this method and through CreateTile.
                try
                {
                    Texture = new BitmapImage(new Uri(PathTextureDirectory));
                }
                catch (NotSupportedException)
                {
                    MessageBox.Show("This file is not a picture.");
                    return false;
                }
                // PixelWidth and PixelHeight count real pixels whatever the file's DPI, so the
                // layouts' block counts are in pixels.
                TextureSize = new Size(Texture.PixelWidth, Texture.PixelHeight);

                // Converting to Bgra32 gives 4 bytes per pixel in B, G, R, A order whatever the
                // file's own format, which is the layout GetPixel reads.
                BitmapSource source = new FormatConvertedBitmap(Texture, PixelFormats.Bgra32, null, 0);
                // (bits + 7) / 8 rounds up to whole bytes; at 32 bits per pixel it is simply width
                // × 4, so 200 pixels → 800 bytes.
                nStride = (source.PixelWidth * source.Format.BitsPerPixel + 7) / 8;
                // Exactly one stride per row, so the array holds PixelHeight full rows; a 200×300
                // picture needs 800 × 300 = 240000 bytes.
                TextureByteArray = new byte[source.PixelHeight * nStride];
                // Copies the whole converted image, starting at offset 0 of the array.
                source.CopyPixels(TextureByteArray, nStride, 0);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Asks where to save and, if confirmed, encodes the current pixelData as a one-frame PNG.
        /// On cancel nothing is written, and the built layout stays in memory until the next
        /// conversion replaces it.
        /// </summary>
        private void SaveImageToFile()
        {
            // The filter offers PNG first plus a catch-all entry; the encoder is fixed, so the
            // bytes written are PNG whatever extension the user types.
            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = "Png File (*.png)|*.png|Show All Files (*.*)|*.*",
                FileName = SaveName,
                Title = "Save As",
            };

            // Same nullable-bool test as in OpenDialog: only an explicit confirm saves.
            if(dialog.ShowDialog() == true)
            {
                // FileMode.Create makes a new file or truncates an existing one, and the using
                // block closes the stream once encoding ends, even if it throws.
                using (var stream = new FileStream(dialog.FileName, FileMode.Create))
                {
                    var encoder = new PngBitmapEncoder();

                    // width, height, rawStride and pixelData must all come from the same
                    // ReinitializeBitmapData call. At 96 DPI one pixel equals one WPF
                    // device-independent unit, so the image's logical size matches its pixel size.
                    bitmap = BitmapSource.Create(width, height, 96, 96, pf, null, pixelData, rawStride);

                    // A single frame is added, since a PNG holds one image.
                    encoder.Frames.Add(BitmapFrame.Create(bitmap));
                    encoder.Save(stream);
                }
            }
        }

        /// <summary>
        /// Sizes the output buffer from width and height, so callers must set both first. The new
        /// array replaces the previous one, so cells a layout never writes are zero instead of left
        /// over from an earlier conversion.
        /// </summary>
        private void ReinitializeBitmapData()
        {
            // For 32 bits per pixel this is width × 4: 416 → 1664 bytes, 576 → 2304.
            this.rawStride = (this.width * pf.BitsPerPixel + 7) / 8;
            // A 576×384 output needs 2304 × 384 = 884736 bytes; a height of 0 gives an empty
            // array.
            this.pixelData = new byte[this.rawStride * this.height];
        }

        /// <summary>
        /// Writes one Bgra32 pixel into a row-major buffer. A coordinate that fails the checks is
        /// dropped without a write and without an exception, so a wrong offset in a layout shows up
        /// as a missing pixel, not a crash.
        /// </summary>
        private void SetPixel(int x, int y, Color c, byte[] buffer, int rawStride)
        {
            // Byte offset = x × 4 + y × stride. For x = 101, y = 10 and a 1664-byte stride this is
            // 404 + 16640 = 17044.
            int xIndex = x * 4;
            int yIndex = y * rawStride;

            // Both buffers here are whole rows of 4-byte pixels, so each offset is a multiple of
            // 4, and one that passes these checks leaves room for all four bytes below.
            if (xIndex + yIndex >= buffer.Length
                || xIndex + yIndex < 0
                || xIndex < 0
                || xIndex > rawStride)
                return;

            // Memory order B, G, R, A matches Bgra32, so BitmapSource.Create reads the colour back
            // unchanged.
            buffer[xIndex + yIndex + 0] = c.B;
            buffer[xIndex + yIndex + 1] = c.G;
            buffer[xIndex + yIndex + 2] = c.R;
            buffer[xIndex + yIndex + 3] = c.A;
        }

        /// <summary>
        /// Reads one Bgra32 pixel from a row-major buffer, returning Colors.Transparent, alpha 0,
        /// for any coordinate the checks reject. The layouts keep source coordinates inside the
        /// picture, so they never get the fallback.
        /// </summary>
        private Color GetPixel(int x, int y, byte[] buffer, int rawStride)
        {
            // Same offset rule as SetPixel but with the source stride; on a 256-pixel-wide
            // picture, x = 70, y = 100 gives 280 + 102400 = 102680.
            int xIndex = x * 4;
            int yIndex = y * rawStride;

            if (xIndex + yIndex >= buffer.Length
                || xIndex + yIndex < 0
                || xIndex < 0
                || xIndex > rawStride)
                return Colors.Transparent;

            // Color.FromArgb takes alpha, red, green, blue, so the bytes are read from offset +3
            // down to +0 to undo the B, G, R, A memory order.
            return Color.FromArgb(buffer[xIndex + yIndex + 3], buffer[xIndex + yIndex + 2], buffer[xIndex + yIndex + 1], buffer[xIndex + yIndex + 0]);
        }
    }
}
