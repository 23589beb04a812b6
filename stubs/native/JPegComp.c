/* Stands for JPegComp.dll, the handheld's JPEG helper: ChangeQuality saves a JPEG again at the
   given quality (libjpeg). Paths are device paths, mapped like the program's own files. */
#include "handheld.h"
#include <jpeglib.h>
#include <setjmp.h>

typedef struct {
    struct jpeg_error_mgr mgr;
    jmp_buf jump;
} error_jump;

static void on_error(j_common_ptr info) { longjmp(((error_jump *)info->err)->jump, 1); }

/* Writes a new file and puts it in outfile's place only when all went well, so infile may be
   outfile, and outfile stays as it was when infile cannot be read as a JPEG. */
void ChangeQuality(const char *infile, const char *outfile, int quality)
{
    char in_path[4096], out_path[4096], tmp_path[4200];
    struct jpeg_decompress_struct src;
    struct jpeg_compress_struct dst;
    error_jump err;
    FILE *volatile in = NULL, *volatile out = NULL;
    JSAMPARRAY volatile row = NULL;
    map_path(infile, in_path, sizeof in_path);
    map_path(outfile, out_path, sizeof out_path);
    snprintf(tmp_path, sizeof tmp_path, "%s.new", out_path);
    src.err = dst.err = jpeg_std_error(&err.mgr);
    err.mgr.error_exit = on_error;
    jpeg_create_decompress(&src);
    jpeg_create_compress(&dst);
    if (setjmp(err.jump) == 0 && (in = fopen(in_path, "rb"))) {
        jpeg_stdio_src(&src, in);
        jpeg_read_header(&src, TRUE);
        jpeg_start_decompress(&src);
        row = (*src.mem->alloc_sarray)((j_common_ptr)&src, JPOOL_IMAGE, src.output_width * src.output_components, 1);
        if ((out = fopen(tmp_path, "wb"))) {
            jpeg_stdio_dest(&dst, out);
            dst.image_width = src.output_width;
            dst.image_height = src.output_height;
            dst.input_components = src.output_components;
            dst.in_color_space = src.out_color_space;
            jpeg_set_defaults(&dst);
            jpeg_set_quality(&dst, quality, TRUE);
            dst.density_unit = src.density_unit;
            dst.X_density = src.X_density;
            dst.Y_density = src.Y_density;
            jpeg_start_compress(&dst, TRUE);
            while (src.output_scanline < src.output_height) {
                jpeg_read_scanlines(&src, row, 1);
                jpeg_write_scanlines(&dst, row, 1);
            }
            jpeg_finish_compress(&dst);
            jpeg_finish_decompress(&src);
            fclose(out);
            out = NULL;
            rename(tmp_path, out_path);
        }
    }
    jpeg_destroy_compress(&dst);
    jpeg_destroy_decompress(&src);
    if (in)
        fclose(in);
    if (out) {
        fclose(out);
        remove(tmp_path);
    }
}

/* Never called by the program; it would turn a bitmap file into a JPEG. */
void CompressBitMap(const char *bitmapfile, const char *jpegfile, int quality) {}
