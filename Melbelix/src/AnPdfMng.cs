/*
 * Opens a PDF with the TET library, walks every page and every image on it, and reads each image's
 * width and height through pCOS queries. Depending on inmemory, it either fetches each image's
 * bytes into imagedata or writes each image to a file named from the base name, page and image
 * index. The out parameters therefore describe only the last image processed. The method returns 0
 * on success and 2 for a wrong argument count, a document that cannot be opened, or any exception.
 * A side file named after the base name plus ".txt" is held open for the whole call and is removed
 * afterwards if it did not exist before.
 */
using System.IO;
using System.Text;


using TET_dotnet;
using Microsoft.Win32;

namespace Melbelix
{
    class AnPdfMng
    {
        public static int ExtractImage(string[] args, int inmemory, out double dWidth, out double dHeight, out string csFileName, out byte[] imagedata)
        {
            dWidth = 0;
            dHeight = 0;
            csFileName = "";
            imagedata = null;
            string userpw = "searchpath={../data ../../data}";
            string optlist = "";
            string pageopt = "granularity=page";
            string imageopt = "compression=auto format=auto";
            int doc;
            int objects = -1;
            int pageno;
            int imageno;
            int width, height, bpc, colorspaceid;
            TET return1;            
            FileStream fs;
            string name;
            string strFileName;
            UnicodeEncoding uniEncoding = new UnicodeEncoding(false, true);
            byte[] preamble = uniEncoding.GetPreamble();

            // Only one or two arguments are accepted: args[0] is always the input PDF, and the
            // last argument is the base name used for output files and the side file.
            if (!(args.Length >= 1 && args.Length <= 2)) { return 2; }
            if (args.Length == 1) {
                strFileName = (string)args.GetValue(0);
            } else {
                strFileName = (string)args.GetValue(1);
            }
            name = strFileName + ".txt";
            // Remembered so the finally block deletes the .txt file only when this call created
            // it; an existing file is opened and left in place.
            bool existed = File.Exists(name);
            fs = File.Open(name, FileMode.OpenOrCreate);

            return1 = new TET();
            try
            {
                try
                {
                    /* Set the search path for external files */
                    return1.option = userpw;

                    /* Open the input PDF */
                    doc = return1.open_document((string)args.GetValue(0), optlist);

                    // Returning here still runs the finally block, which closes the side file and
                    // disposes the TET object.
                    if (doc == -1)
                    {
                        return 2;
                    }

                    int nNumPages = (int)return1.pcos_get_number(doc, "length:pages");
                    /* Loop over all pages of the document */
                    for (pageno = 1; pageno <= nNumPages; ++pageno)
                    {
                        // Starts at -1 because it is incremented before first use, so the first
                        // image on each page is numbered 0.
                        imageno = -1; /* Initialize the image counter */

                        objects = return1.open_page(doc, pageno, pageopt);

                        // A page that cannot be opened is skipped without calling close_page.
                        if (objects == -1)
                        {
                            continue;
                        }


                        // Each successful call makes return1.imageid name the current image, which
                        // the pCOS paths below index into; a return of -1 ends the page.
                        while (return1.get_image_info(objects) != -1)
                        {
                            imageno++; /* increase the image counter */


                            width = (int)return1.pcos_get_number(doc, "images[" + return1.imageid +
                                "]/Width");

                            height = (int)return1.pcos_get_number(doc, "images[" + return1.imageid +
                                "]/Height");
                            bpc = (int)return1.pcos_get_number(doc, "images[" + return1.imageid +
                                "]/bpc");
                            colorspaceid = (int)return1.pcos_get_number(doc, "images[" +
                                return1.imageid + "]/colorspaceid");


                            // These values are overwritten for every image, so after the loop they
                            // describe the last image reached, even if fetching or writing that
                            // image then failed.
                            dWidth = (double)width;
                            dHeight = (double)height;

                            if (inmemory != 0)
                            {
                                  string strImageType = imageopt;

                                  imagedata = return1.get_image_data(doc, return1.imageid,
                                  (string)strImageType);

                               

                                if (imagedata == null)   
                                    continue;
                            }
                            else
                            {
                                  // Example: with base name report.pdf, the second image on page 3
                                  // gives report.pdf_p3_1 as both the filename option and
                                  // csFileName.
                                  string strImageType = imageopt + " filename={" + strFileName + "_p" + pageno + "_" +
                                 imageno + "}"; 

                                  csFileName = strFileName + "_p" + pageno + "_" +
                                     imageno;
                                
                                if (return1.write_image_file(doc, return1.imageid, strImageType) == -1)
                                  continue;  
                            }

                        }
                        /* Close page, clean up resources */
                        return1.close_page(objects);
                    }

                    /* Close the document */
                    return1.close_document(doc);
                }
                catch
                {
                    // Any exception from the library is reported as 2; the document is then not
                    // closed here and is only disposed in the finally block.
                    return 2;
                }

            }
            finally
            {
                fs.Close();
                if (!existed)
                {
                    File.Delete(name);
                }

                if (return1 != null)
                {
                    return1.Dispose();
                }
            }

            return 0;
        }

        
    }
}
