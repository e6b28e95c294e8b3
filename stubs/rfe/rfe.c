/* Stand-in for the native `rfe` library that drives RF Explorer devices: the 17 functions that the
 * C# bindings in Rfe import. Model data is from the published RF Explorer specifications; the
 * CP210x functions look at this machine through Linux sysfs. Built with gcc as librfe.so. */
#include <dirent.h>
#include <stdbool.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

/* Same order and values as Rfe.Result. */
typedef enum {
    RESULT_SUCCESS = 0,
    RESULT_INCOMPATIBLE_FIRMWARE_ERROR,
    RESULT_INVALID_INPUT_ERROR,
    RESULT_INVALID_OPERATION_ERROR,
    RESULT_IO_ERROR,
    RESULT_NO_DATA,
    RESULT_NULL_PTR_ERROR,
    RESULT_TIMEOUT_ERROR
} Result;

typedef struct {
    uint8_t code; /* model code of the RF Explorer serial protocol */
    const char *name;
    uint64_t min_freq_hz, max_freq_hz, min_span_hz, max_span_hz;
    bool is_plus, is_spectrum_analyzer;
} ModelInfo;

#define KHZ 1000ULL
#define MHZ 1000000ULL

static const ModelInfo MODELS[] = {
    {0, "433M", 430 * MHZ, 440 * MHZ, 112 * KHZ, 10 * MHZ, false, true},
    {1, "868M", 860 * MHZ, 870 * MHZ, 112 * KHZ, 10 * MHZ, false, true},
    {2, "915M", 910 * MHZ, 920 * MHZ, 112 * KHZ, 10 * MHZ, false, true},
    {3, "WSUB1G", 240 * MHZ, 960 * MHZ, 112 * KHZ, 100 * MHZ, false, true},
    {4, "2.4G", 2350 * MHZ, 2550 * MHZ, 2 * MHZ, 85 * MHZ, false, true},
    {5, "WSUB3G", 15 * MHZ, 2700 * MHZ, 112 * KHZ, 600 * MHZ, false, true},
    {6, "6G", 4850 * MHZ, 6100 * MHZ, 2 * MHZ, 600 * MHZ, false, true},
    {10, "WSUB1G+", 50 * KHZ, 960 * MHZ, 112 * KHZ, 100 * MHZ, true, true},
    {12, "2.4G+", 2350 * MHZ, 2550 * MHZ, 2 * MHZ, 85 * MHZ, true, true},
    {13, "4G+", 240 * MHZ, 4000 * MHZ, 112 * KHZ, 600 * MHZ, true, true},
    {14, "6G+", 4850 * MHZ, 6100 * MHZ, 2 * MHZ, 600 * MHZ, true, true},
    {60, "RFE6GEN", 23400 * KHZ, 6000 * MHZ, 0, 0, false, false},
};

static const ModelInfo *find_model(uint8_t code, bool spectrum_analyzer_only)
{
    for (size_t i = 0; i < sizeof MODELS / sizeof MODELS[0]; i++)
        if (MODELS[i].code == code && (!spectrum_analyzer_only || MODELS[i].is_spectrum_analyzer))
            return &MODELS[i];
    return NULL;
}

static Result write_name(const ModelInfo *m, char *buf, size_t len)
{
    if (buf == NULL) return RESULT_NULL_PTR_ERROR;
    if (m == NULL || strlen(m->name) + 1 > len) return RESULT_INVALID_INPUT_ERROR;
    memcpy(buf, m->name, strlen(m->name) + 1);
    return RESULT_SUCCESS;
}

/* The Wi-Fi analyser needs the 2.4 GHz Wi-Fi band (2400-2485 MHz) inside the model's range. */
static bool has_wifi(const ModelInfo *m)
{
    return m && m->min_freq_hz <= 2400 * MHZ && m->max_freq_hz >= 2485 * MHZ;
}

#define FIELD(m, f) ((m) ? (m)->f : 0)

Result rfe_model_name(uint8_t model, char *buf, size_t len) { return write_name(find_model(model, false), buf, len); }
uint64_t rfe_model_min_freq_hz(uint8_t model) { return FIELD(find_model(model, false), min_freq_hz); }
uint64_t rfe_model_max_freq_hz(uint8_t model) { return FIELD(find_model(model, false), max_freq_hz); }
uint64_t rfe_model_min_span_hz(uint8_t model) { return FIELD(find_model(model, false), min_span_hz); }
uint64_t rfe_model_max_span_hz(uint8_t model) { return FIELD(find_model(model, false), max_span_hz); }
bool rfe_model_is_plus(uint8_t model) { return FIELD(find_model(model, false), is_plus); }
bool rfe_model_has_wifi_analyzer(uint8_t model) { return has_wifi(find_model(model, false)); }

Result rfe_spectrum_analyzer_model_name(uint8_t model, char *buf, size_t len) { return write_name(find_model(model, true), buf, len); }
uint64_t rfe_spectrum_analyzer_model_min_freq_hz(uint8_t model) { return FIELD(find_model(model, true), min_freq_hz); }
uint64_t rfe_spectrum_analyzer_model_max_freq_hz(uint8_t model) { return FIELD(find_model(model, true), max_freq_hz); }
uint64_t rfe_spectrum_analyzer_model_min_span_hz(uint8_t model) { return FIELD(find_model(model, true), min_span_hz); }
uint64_t rfe_spectrum_analyzer_model_max_span_hz(uint8_t model) { return FIELD(find_model(model, true), max_span_hz); }
bool rfe_spectrum_analyzer_model_is_plus_model(uint8_t model) { return FIELD(find_model(model, true), is_plus); }
bool rfe_spectrum_analyzer_model_has_wifi_analyzer(uint8_t model) { return has_wifi(find_model(model, true)); }

#define CP210X_DRIVER_DIR "/sys/bus/usb-serial/drivers/cp210x"

bool rfe_serial_port_is_silabs_cp210x_driver_installed(void)
{
    struct stat st;
    return stat(CP210X_DRIVER_DIR, &st) == 0 || stat("/sys/module/cp210x", &st) == 0;
}

/* The driver's sysfs folder holds one link per bound port, named after its tty (ttyUSB0, ...). */
char **rfe_serial_port_silabs_cp210x_port_names(size_t *len)
{
    char **names = NULL;
    size_t count = 0;
    DIR *dir = opendir(CP210X_DRIVER_DIR);
    if (dir != NULL) {
        struct dirent *entry;
        while ((entry = readdir(dir)) != NULL) {
            if (strncmp(entry->d_name, "tty", 3) != 0) continue;
            char **grown = realloc(names, (count + 1) * sizeof *names);
            if (grown == NULL) break;
            names = grown;
            names[count] = malloc(strlen(entry->d_name) + sizeof "/dev/");
            if (names[count] == NULL) break;
            sprintf(names[count++], "/dev/%s", entry->d_name);
        }
        closedir(dir);
    }
    if (len != NULL) *len = count;
    return names;
}

void rfe_serial_port_free_silabs_cp210x_port_names(char **port_names, size_t len)
{
    if (port_names == NULL) return;
    for (size_t i = 0; i < len; i++) free(port_names[i]);
    free(port_names);
}
