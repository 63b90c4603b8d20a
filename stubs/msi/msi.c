/*
 * Stand-in for Windows Installer's msi.dll, which this machine lacks: the two calls that
 * ObsaVio.BackupBA/src/Msi.cs makes, over a products file instead of the installer's
 * database. The environment variable MSI_PRODUCTS names the file; each line holds one product:
 * upgrade code, product code and version string, separated by spaces, tabs or commas.
 * Strings are UTF-16, as Msi.cs marshals them. Built with gcc as libmsi.so, where Mono finds
 * it for "msi.dll".
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define ERROR_SUCCESS 0
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_PROPERTY 1608
#define FIELD 128

typedef struct { char upgrade[FIELD], product[FIELD], version[FIELD]; } product_t;

static void to_narrow(const uint16_t *wide, char *narrow, size_t size)
{
    size_t i = 0;
    for (; wide != NULL && wide[i] != 0 && i + 1 < size; i++)
        narrow[i] = (char)wide[i];
    narrow[i] = 0;
}

static void to_wide(const char *narrow, uint16_t *wide)
{
    size_t i = 0;
    for (; narrow[i] != 0; i++)
        wide[i] = (uint16_t)(unsigned char)narrow[i];
    wide[i] = 0;
}

/* Reads the products file line by line; returns 1 with the line's fields, 0 at its end. */
static int next_product(FILE *file, product_t *p)
{
    char line[3 * FIELD + 8];
    while (fgets(line, sizeof line, file) != NULL) {
        if (sscanf(line, " %127[^, \t\r\n]%*[, \t]%127[^, \t\r\n]%*[, \t]%127[^, \t\r\n]",
                   p->upgrade, p->product, p->version) == 3)
            return 1;
    }
    return 0;
}

static FILE *open_products(void)
{
    const char *name = getenv("MSI_PRODUCTS");
    return name == NULL ? NULL : fopen(name, "r");
}

unsigned int MsiEnumRelatedProducts(const uint16_t *upgradeCode, int reserved, int index,
                                    uint16_t *productCode)
{
    char upgrade[FIELD];
    product_t p;
    unsigned int result = ERROR_NO_MORE_ITEMS;
    FILE *file = open_products();
    (void)reserved;
    to_narrow(upgradeCode, upgrade, sizeof upgrade);
    while (file != NULL && next_product(file, &p)) {
        if (strcasecmp(p.upgrade, upgrade) == 0 && index-- == 0) {
            to_wide(p.product, productCode);
            result = ERROR_SUCCESS;
            break;
        }
    }
    if (file != NULL)
        fclose(file);
    return result;
}

int MsiGetProductInfo(const uint16_t *product, const uint16_t *property, uint16_t *value,
                      int *len)
{
    char code[FIELD], name[FIELD];
    product_t p;
    int result = ERROR_UNKNOWN_PRODUCT;
    FILE *file = open_products();
    to_narrow(product, code, sizeof code);
    to_narrow(property, name, sizeof name);
    while (file != NULL && next_product(file, &p)) {
        if (strcasecmp(p.product, code) != 0)
            continue;
        int needed = (int)strlen(p.version);
        if (strcmp(name, "VersionString") != 0)
            result = ERROR_UNKNOWN_PROPERTY;
        else if (value == NULL)
            result = ERROR_SUCCESS;
        else if (*len <= needed)
            result = ERROR_MORE_DATA;
        else {
            to_wide(p.version, value);
            result = ERROR_SUCCESS;
        }
        if (result != ERROR_UNKNOWN_PROPERTY)
            *len = needed;
        break;
    }
    if (file != NULL)
        fclose(file);
    return result;
}
