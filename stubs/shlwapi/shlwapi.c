/* Stand-in for the Windows shell's file association (Shlwapi.dll), which Mono does not have.
   AssocQueryStringW answers that .htm files open in the program that the BROWSER environment
   variable names, the usual Unix setting of a user's browser. Strings are UTF-16, as Mono
   marshals CharSet.Unicode strings and StringBuilders. */
#include <iconv.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define S_OK 0x00000000u
#define S_FALSE 0x00000001u
#define E_POINTER 0x80004003u
#define HRESULT_NO_ASSOCIATION 0x80070483u

uint32_t AssocQueryStringW(uint32_t flags, uint32_t str, const uint16_t *pszAssoc, const uint16_t *pszExtra,
                           uint16_t *pszOut, uint32_t *pcchOut)
{
    static const uint16_t htm[] = { '.', 'h', 't', 'm', 0 };
    const char *browser = getenv("BROWSER");
    size_t i = 0;

    while (pszAssoc[i] != 0 && pszAssoc[i] == htm[i])
        i++;
    if (pszAssoc[i] != htm[i] || browser == NULL || *browser == '\0')
        return HRESULT_NO_ASSOCIATION;

    /* UTF-8 never takes fewer bytes than UTF-16 takes code units, so this always fits. */
    size_t inLeft = strlen(browser), outLeft = 2 * inLeft;
    uint16_t *answer = malloc(outLeft);
    char *in = (char *)browser, *out = (char *)answer;
    iconv_t toUtf16 = iconv_open("UTF-16LE", "UTF-8");
    iconv(toUtf16, &in, &inLeft, &out, &outLeft);
    iconv_close(toUtf16);
    uint32_t needed = (uint32_t)((out - (char *)answer) / 2) + 1;

    uint32_t result = S_OK;
    if (pszOut == NULL)
        result = S_FALSE;
    else if (*pcchOut < needed)
        result = E_POINTER;
    else
    {
        memcpy(pszOut, answer, (needed - 1) * 2);
        pszOut[needed - 1] = 0;
    }
    if (result != E_POINTER)
        *pcchOut = needed;
    free(answer);
    return result;
}
