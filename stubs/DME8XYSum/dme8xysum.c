/* Stands in for the maker's native checksum library DME8XYSum (DortaVan.Droid DllImport "DME8XYSum", entry dme8xy_main).
   Its own plain rule: the last 4 bytes of the image hold the big-endian 32-bit sum of all bytes before them. */
#include <stdint.h>

typedef struct { int32_t ResultCode; int32_t ErrorsFound; int32_t ErrorsCorrected; } dme8xy_sum;

/* ResultCode 0: the checksum is right (or was corrected); 1: wrong and left so (read only); -1: no image. */
dme8xy_sum dme8xy_main(uint8_t *file, int32_t size, int32_t openedAsReadOnly)
{
    dme8xy_sum result = { 0, 0, 0 };
    if (file == 0 || size < 8) {
        result.ResultCode = -1;
        return result;
    }
    uint32_t sum = 0;
    for (int32_t i = 0; i < size - 4; i++)
        sum += file[i];
    uint8_t *stored = file + size - 4;
    uint32_t found = ((uint32_t)stored[0] << 24) | ((uint32_t)stored[1] << 16) | ((uint32_t)stored[2] << 8) | stored[3];
    if (found == sum)
        return result;
    result.ErrorsFound = 1;
    if (openedAsReadOnly) {
        result.ResultCode = 1;
        return result;
    }
    stored[0] = (uint8_t)(sum >> 24); stored[1] = (uint8_t)(sum >> 16); stored[2] = (uint8_t)(sum >> 8); stored[3] = (uint8_t)sum;
    result.ErrorsCorrected = 1;
    return result;
}
